// Stands in for UnityEngine.PlayerPrefs: a JSON file in Application.persistentDataPath (GAME_DATA_DIR).
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds int values in one JSON object, read from the file on first use and written back,
    /// indented, by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private static JObject data;
        private static string loadedFrom;

        internal static void Reset() => data = null;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>Loaded on first use, and again when the data folder changes.</summary>
        private static JObject Data
        {
            get
            {
                if (data == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    data = File.Exists(loadedFrom) ? JObject.Parse(File.ReadAllText(loadedFrom)) : new JObject();
                }
                return data;
            }
        }

        public static void SetInt(string key, int value) => Data[key] = value;

        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out var t) && t.Type == JTokenType.Integer ? (int)t : defaultValue;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, Data.ToString(Formatting.Indented));
        }
    }
}

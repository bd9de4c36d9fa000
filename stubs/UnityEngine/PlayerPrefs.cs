// Stands in for UnityEngine.PlayerPrefs: a JSON file in Application.persistentDataPath (GAME_DATA_DIR).
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static JObject data;
        private static string loadedFrom;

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

        public static void SetInt(string key, int value) => Data[key] = new JValue(value);
        public static void SetFloat(string key, float value) => Data[key] = new JValue((double)value);
        public static void SetString(string key, string value) => Data[key] = new JValue(value);

        public static int GetInt(string key, int defaultValue = 0) => Get(key, JTokenType.Integer) is JToken t ? (int)t : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, JTokenType.Float) is JToken t ? (float)t : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, JTokenType.String) is JToken t ? (string)t : defaultValue;

        private static JToken Get(string key, JTokenType type) => Data.TryGetValue(key, out var t) && t.Type == type ? t : null;

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, Data.ToString(Formatting.Indented));
        }
    }
}

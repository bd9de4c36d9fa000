// Stands in for UnityEngine.AssetBundle: a bundle file is a small JSON file listing its scenes, {"scenes":[paths]}.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly HashSet<string> open = new HashSet<string>();

        internal static void Reset() => open.Clear();
        private string[] scenes;

        public bool isStreamedSceneAssetBundle => scenes.Length > 0;
        public string[] GetAllScenePaths() => (string[])scenes.Clone();

        /// <summary>Null, with an error, when the file is missing or already loaded, as in Unity.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            var full = Path.GetFullPath(path);
            if (!File.Exists(full))
            {
                Debug.LogError($"Unable to open archive file: {path}");
                return null;
            }
            if (!open.Add(full))
            {
                Debug.LogError($"The AssetBundle '{path}' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var json = JObject.Parse(File.ReadAllText(full));
            return new AssetBundle { name = Path.GetFileName(path), scenes = json["scenes"]?.Values<string>().ToArray() ?? new string[0] };
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            // The load runs during the queued operations at the start of the next frame step and
            // finishes in that same step. Unity loads on a background thread and may take several
            // frames.
            return Engine.Later(request, () =>
            {
                request.assetBundle = LoadFromFile(path);
                return true;
            });
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}

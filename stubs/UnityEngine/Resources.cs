// Stands in for UnityEngine.Resources, TextAsset and JsonUtility: assets are JSON files under Resources/ beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        private static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

        internal static void Reset()
        {
            loaded.Clear();
            placeholders.Clear();
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>Reads Resources/&lt;path&gt;.json as a TextAsset or a ScriptableObject's fields; once per path.</summary>
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out var asset)) return asset;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var text = File.ReadAllText(file);
            // Only a .json file is looked for, unlike Unity, where a TextAsset can also come from
            // .txt, .bytes and other text files.
            if (typeof(TextAsset).IsAssignableFrom(type)) return loaded[(path, type)] = new TextAsset { text = text, name = Path.GetFileName(path) };
            if (!typeof(ScriptableObject).IsAssignableFrom(type)) throw new ArgumentException($"Resources.Load cannot make a {type.Name} from JSON.");
            var so = (ScriptableObject)Serial.New(type);
            so.name = Path.GetFileName(path);
            loaded[(path, type)] = so;
            Serial.Populate(so, JObject.Parse(text));
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }

        /// <summary>
        /// Frees nothing and gives an operation that is already done, unlike Unity, which unloads
        /// unreferenced assets and finishes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        /// <summary>A resource path for a ScriptableObject/TextAsset, else a placeholder's name; a clip may be {"name":..,"length":..}.</summary>
        internal static Object Reference(Type type, JToken token)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(TextAsset).IsAssignableFrom(type))
                return Load((string)token, type);
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
                throw new JsonException($"A {type.Name} reference cannot be read from JSON.");
            var name = token.Type == JTokenType.Object ? (string)token["name"] : (string)token;
            if (string.IsNullOrEmpty(name)) return null;
            var asset = Placeholder(type, name);
            if (asset is AudioClip clip && token.Type == JTokenType.Object && token["length"] != null) clip.clipLength = (float)token["length"];
            return asset;
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (placeholders.TryGetValue((name, type), out var asset)) return asset;
            asset = (Object)Serial.New(type);
            asset.name = name;
            return placeholders[(name, type)] = asset;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            return Serial.Read(type, JToken.Parse(json), null);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => Serial.Populate(objectToOverwrite, JObject.Parse(json));
    }
}

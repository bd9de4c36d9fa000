// Stands in for Unity's serializer: which fields are serialized, Instantiate's copy, and the JSON form used by Resources/JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Serial
    {
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> serializable = new Dictionary<Type, bool>();
        private static readonly Dictionary<Type, bool> plain = new Dictionary<Type, bool>();

        private static bool IsStub(Type t) => t.Assembly == typeof(Serial).Assembly;
        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Unity's rules for the game's fields; the stand-ins' own fields are all serialized unless [NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized));
            return fields[type] = list.ToArray();
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute)) || !IsSerializable(f.FieldType)) return false;
            return IsStub(f.DeclaringType) || f.IsDefined(typeof(SerializeField), false) || (f.IsPublic && !f.IsInitOnly);
        }

        internal static bool IsSerializable(Type t)
        {
            if (serializable.TryGetValue(t, out var ok)) return ok;
            serializable[t] = false;
            ok = t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsArray && t.GetArrayRank() == 1 && IsElement(t.GetElementType()))
                || (IsList(t) && IsElement(t.GetGenericArguments()[0]))
                || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.ContainsGenericParameters
                    && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System"));
            return serializable[t] = ok;
        }

        private static bool IsElement(Type e) => !e.IsArray && !IsList(e) && IsSerializable(e);

        /// <summary>A stand-in struct of plain numbers (Vector2, Color ...), copied as a whole.</summary>
        private static bool IsPlain(Type t)
        {
            if (plain.TryGetValue(t, out var ok)) return ok;
            ok = t.IsPrimitive || t.IsEnum || (t.IsValueType && IsStub(t) && t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).All(f => IsPlain(f.FieldType)));
            return plain[t] = ok;
        }

        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            if (src is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
            if (dst is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
        }

        /// <summary>Copies a serialized value; references to objects of the copied hierarchy point at the copies.</summary>
        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field stays null in the copy; Unity's serializer keeps no null for fields
                // of [Serializable] classes, arrays or lists, so its Instantiate gives them a new
                // default instance or an empty collection.
                case null:
                    return null;
                case string:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case IList l when l is Array || IsList(l.GetType()):
                    return Collection(l.GetType(), l.Cast<object>().Select(x => Copy(x, map)));
            }
            if (IsPlain(value.GetType())) return value;
            // Nested plain classes are copied with no depth limit here, while Unity stops
            // serializing them after ten levels.
            var copy = New(value.GetType());
            CopyFields(value, copy, map);
            return copy;
        }

        /// <summary>Copies a hierarchy as Instantiate does; the map takes every original object to its copy.</summary>
        internal static Dictionary<Object, Object> CloneTree(GameObject src, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CloneObject(src, parent != null ? parent.gameObject.sceneData : Engine.CreationScene(), map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            root.name = src.name + "(Clone)";
            var (position, rotation) = (src.transform.position, src.transform.rotation);
            if (parent != null)
            {
                root.transform.parentRef = parent;
                parent.children.Add(root.transform);
            }
            if (parent == null || worldPositionStays)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            if (Engine.Live(root) && root.activeInHierarchy) Engine.Activated(root);
            return map;
        }

        private static GameObject CloneObject(GameObject src, SceneData scene, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, scene, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
            go.activeSelfFlag = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
                if (c is not Transform && !c.destroyed) map[c] = go.AddRaw(c.GetType());
            foreach (var child in src.transform.children)
            {
                var copy = CloneObject(child.gameObject, scene, map);
                copy.transform.parentRef = go.transform;
                go.transform.children.Add(copy.transform);
            }
            return go;
        }

        /// <summary>A new array or List&lt;T&gt; of type t holding the items.</summary>
        private static IList Collection(Type t, IEnumerable<object> items)
        {
            var list = items.ToList();
            var result = t.IsArray ? Array.CreateInstance(t.GetElementType(), list.Count) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < list.Count; i++)
                if (t.IsArray) result[i] = list[i]; else result.Add(list[i]);
            return result;
        }

        internal static object Read(Type t, JToken token, object existing)
        {
            if (token.Type == JTokenType.Null) return t.IsValueType ? existing ?? New(t) : null;
            if (t == typeof(string)) return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
            if (t.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(t, (string)token, true) : Enum.ToObject(t, token.ToObject<long>());
            if (t.IsPrimitive) return token.ToObject(t);
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Reference(t, token);
            if (t.IsArray || IsList(t)) return Collection(t, token.Select(x => Read(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0], x, null)));
            var obj = existing ?? New(t);
            Populate(obj, (JObject)token);
            return obj;
        }

        /// <summary>Sets the serialized fields named in the JSON object, then calls OnAfterDeserialize.</summary>
        internal static void Populate(object obj, JObject json)
        {
            foreach (var f in Fields(obj.GetType()))
                if (json.TryGetValue(f.Name, out var token)) f.SetValue(obj, Read(f.FieldType, token, f.GetValue(obj)));
            if (obj is ISerializationCallbackReceiver receiver) receiver.OnAfterDeserialize();
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace GameHost
{
    /// <summary>
    /// Makes scene objects and sets their serialized fields by name, as Unity's scene loader does
    /// when it reads a scene or prefab.
    /// </summary>
    internal static class Kit
    {
        /// <summary>A plain object under the parent (or at the root).</summary>
        public static GameObject Obj(string name, GameObject parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A UI object (RectTransform) under the parent.</summary>
        public static GameObject UI(string name, GameObject parent = null, params Type[] components) =>
            Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray());

        public static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>Serialized data (numbers, enums, strings, configs by Resources path, clips and sprites by name).</summary>
        public static T Json<T>(T target, string json)
        {
            JsonUtility.FromJsonOverwrite(json, target);
            return target;
        }

        /// <summary>A text; a LocalizationKey name gets a LocalizationComponent with that id, anything else is shown as it is.</summary>
        public static TextMeshProUGUI Text(GameObject parent, string name, string text = "")
        {
            var go = UI(name, parent, typeof(TextMeshProUGUI));
            if (Enum.TryParse<LocalizationKey>(text, out _)) Json(go.AddComponent<LocalizationComponent>(), $"{{textId:'{text}'}}");
            else go.GetComponent<TextMeshProUGUI>().text = text;
            return go.GetComponent<TextMeshProUGUI>();
        }

        /// <summary>A text showing a number.</summary>
        public static T Value<T>(GameObject parent, string name) where T : Component => UI(name, parent, typeof(T)).GetComponent<T>();

        public static void Listen(UnityEventBase unityEvent, Object target, string method, object argument = null) =>
            HostPlayer.AddPersistentListener(unityEvent, target, method, argument);

        public static UnityEventBase Event(object target, string field) => (UnityEventBase)Field(target.GetType(), field).GetValue(target);

        /// <summary>
        /// Sets a serialized field; the path may go into nested values and elements ("lines[2].header"),
        /// growing arrays and lists and creating nested values as needed. Sequences are converted to the field's array or list type.
        /// </summary>
        public static void Set(object target, string path, object value)
        {
            int dot = path.IndexOf('.');
            string head = dot < 0 ? path : path[..dot], rest = dot < 0 ? null : path[(dot + 1)..];
            int index = -1, bracket = head.IndexOf('[');
            if (bracket >= 0)
            {
                index = int.Parse(head[(bracket + 1)..^1]);
                head = head[..bracket];
            }
            var field = Field(target.GetType(), head);
            var type = field.FieldType;
            if (index < 0)
            {
                if (rest == null)
                {
                    field.SetValue(target, Convert(value, type));
                    return;
                }
                var child = field.GetValue(target) ?? New(type);
                Set(child, rest, value);
                field.SetValue(target, child);
                return;
            }
            var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var list = Grow((IList)field.GetValue(target), type, elementType, index + 1);
            field.SetValue(target, list);
            if (rest == null)
            {
                list[index] = Convert(value, elementType);
                return;
            }
            var element = list[index];
            Set(element, rest, value);
            list[index] = element;
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        private static object New(Type type) =>
            type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);

        private static IList Grow(IList list, Type type, Type elementType, int count)
        {
            var items = list?.Cast<object>().ToList() ?? new List<object>();
            while (items.Count < count) items.Add(null);
            for (int i = 0; i < items.Count; i++)
                if (items[i] == null && !typeof(Object).IsAssignableFrom(elementType)) items[i] = New(elementType);
            return (IList)Convert(items, type);
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is IEnumerable sequence && !(value is string))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = sequence.Cast<object>().ToArray();
                var array = Array.CreateInstance(elementType, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                if (type.IsArray) return array;
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in array) list.Add(item);
                return list;
            }
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

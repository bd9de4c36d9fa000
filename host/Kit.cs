/*
 * Builds scene objects in code and fills their serialized fields, either all at once from JSON
 * through Json or one field at a time through Set, which reads and writes fields by reflection.
 * Obj and UI create the objects, Text and Value add UI children, and Listen and Event attach
 * persistent listeners to events read out of fields. Set walks a dotted path one segment per
 * recursive call. It uses Field to find each field, New to create missing nested values and
 * Convert to turn a rebuilt array back into the field's array or list type.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace GameHost;

/// <summary>Makes scene objects and sets their serialized fields by name, as Unity's scene loader does.</summary>
internal static class Kit
{
    public static GameObject Obj(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A UI object (RectTransform).</summary>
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
        // FromJsonOverwrite changes only the fields named in the JSON and leaves every other field
        // at its current value, so several Json or Set calls on one target add up.
        JsonUtility.FromJsonOverwrite(json, target);
        return target;
    }

    /// <summary>A text; a LocalizationKey name gets a LocalizationComponent with that id, anything else is shown as it is.</summary>
    public static TextMeshProUGUI Text(GameObject parent, string name, string text = "")
    {
        var tmp = Value<TextMeshProUGUI>(parent, name);
        // The whole text is tried as a case-sensitive enum name. On a match the key becomes the
        // LocalizationComponent's textId and the text field is left alone. An empty text never
        // matches, so it simply sets an empty text.
        if (Enum.TryParse<LocalizationKey>(text, out _)) Json(tmp.gameObject.AddComponent<LocalizationComponent>(), $"{{textId:'{text}'}}");
        else tmp.text = text;
        return tmp;
    }

    public static T Value<T>(GameObject parent, string name) where T : Component => UI(name, parent, typeof(T)).GetComponent<T>();

    public static void Listen(UnityEventBase unityEvent, Object target, string method, object argument = null) =>
        HostPlayer.AddPersistentListener(unityEvent, target, method, argument);

    public static UnityEventBase Event(object target, string field) => (UnityEventBase)Field(target.GetType(), field).GetValue(target);

    /// <summary>
    /// Sets a serialized field; the path may go into nested values and elements ("lines[2].header"),
    /// growing arrays and lists and creating nested values as needed.
    /// </summary>
    public static void Set(object target, string path, object value)
    {
        // For "lines[2].header", dot is 8, so head becomes "lines[2]" and rest "header". The
        // bracket at 5 then gives index 2 and head "lines". The index text is everything between
        // '[' and the last character, so a segment with an index must end in ']'.
        int dot = path.IndexOf('.'), index = -1;
        string head = dot < 0 ? path : path[..dot], rest = dot < 0 ? null : path[(dot + 1)..];
        int bracket = head.IndexOf('[');
        if (bracket >= 0)
        {
            index = int.Parse(head[(bracket + 1)..^1]);
            head = head[..bracket];
        }
        var field = Field(target.GetType(), head);
        var type = field.FieldType;
        if (index < 0)
        {
            if (rest != null)
            {
                // A null nested value is created first so the rest of the path has something to
                // write into. Writing child back after the recursive call is what keeps changes to
                // a struct, because GetValue returns a boxed copy.
                var child = field.GetValue(target) ?? New(type);
                Set(child, rest, value);
                value = child;
            }
            field.SetValue(target, Convert(value, type));
            return;
        }
        var elementType = ElementType(type);
        // The new array is index + 1 long or as long as the current array or list, whichever is
        // greater. Setting [3] on a two-element list gives four slots with the old two copied in.
        // The field therefore always receives a new array or list instance.
        var items = Array.CreateInstance(elementType, Math.Max(index + 1, ((IList)field.GetValue(target))?.Count ?? 0));
        ((IList)field.GetValue(target))?.CopyTo(items, 0);
        for (int i = 0; i < items.Length; i++)
            if (items.GetValue(i) == null && !typeof(Object).IsAssignableFrom(elementType)) items.SetValue(New(elementType), i);
        if (rest != null)
        {
            var element = items.GetValue(index);
            Set(element, rest, value);
            value = element;
        }
        items.SetValue(value, index);
        field.SetValue(target, Convert(items, type));
    }

    /// <summary>
    /// Walks from the given type up through its base types with DeclaredOnly, because a private
    /// field declared on a base class is not returned when asking the derived type. The exception
    /// names the type the search started from.
    /// </summary>
    private static FieldInfo Field(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is { } f) return f;
        throw new MissingFieldException(type.Name, name);
    }

    private static Type ElementType(Type type) => type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];

    /// <summary>
    /// Value types, and classes with any parameterless constructor (public or not), are constructed
    /// normally. Other classes are allocated with GetUninitializedObject, so no constructor runs
    /// and every field starts at its default.
    /// </summary>
    private static object New(Type type) =>
        type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(type, true)
            : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);

    /// <summary>A sequence becomes the field's array or list type.</summary>
    private static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        // A value not already of the field's type is treated as a sequence. Its items are copied
        // into a typed array, with Array.Copy casting each item. For a non-array type, that array
        // is passed to the type's constructor that takes a sequence, as List<T> has.
        var items = ((IEnumerable)value).Cast<object>().ToArray();
        var array = Array.CreateInstance(ElementType(type), items.Length);
        Array.Copy(items, array, items.Length);
        return type.IsArray ? array : Activator.CreateInstance(type, array);
    }
}

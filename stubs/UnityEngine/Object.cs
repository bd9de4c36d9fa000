// Stands in for UnityEngine.Object: names, destroyed-object null semantics, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public string name
        {
            get => this is Component c && c.gameObject is not null ? c.gameObject.name : objectName;
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objectName = value; }
        }

        internal static bool Alive(Object o) => o is not null && !o.destroyed;

        public static implicit operator bool(Object exists) => Alive(exists);
        public static bool operator ==(Object x, Object y) => Alive(x) && Alive(y) ? ReferenceEquals(x, y) : Alive(x) == Alive(y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original, Transform parent) where T : Component => Instantiate(original, parent, false);

        /// <summary>Copies the component's whole object, as Unity does, and gives the copy's component.</summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Component
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return (T)Serial.CloneTree(original.gameObject, parent, worldPositionStays)[original];
        }

        /// <summary>Destroys at the end of the current frame, as Unity does.</summary>
        public static void Destroy(Object obj)
        {
            if (Alive(obj) && !Engine.toDestroy.Contains(obj)) Engine.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A component is ignored here, unlike Unity, which applies the call to the component's
            // GameObject.
            if (target is not GameObject go) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            if (go.sceneData != null) go.SetScene(Engine.dontDestroy);
        }

        public static T FindObjectOfType<T>() where T : Object => FindAll<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindAll<T>().ToArray();

        /// <summary>On active objects only.</summary>
        private static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) yield return g;
                foreach (var c in go.components) if (c is T t && !c.destroyed) yield return t;
            }
        }
    }
}

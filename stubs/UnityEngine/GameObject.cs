// Stands in for UnityEngine.GameObject: components, tag, layer, active flags and component look-ups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        internal bool activeSelfFlag = true;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, Engine.CreationScene(), false) { }

        public GameObject(string name, params Type[] components) : this(name, Engine.CreationScene(), components.Contains(typeof(RectTransform)))
        {
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, SceneData scene, bool rect)
        {
            this.name = name;
            sceneData = scene;
            if (scene != null) Engine.objects.Add(this);
            transform = (Transform)AddRaw(rect ? typeof(RectTransform) : typeof(Transform));
        }

        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (sceneData != null && c is Behaviour b) Engine.behaviours.Add(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return componentType.IsInstanceOfType(transform) ? transform : null;
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = AddRaw(componentType);
            if (Engine.Live(this) && activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (was != activeInHierarchy && Engine.Live(this))
            {
                if (was) Engine.Deactivated(this); else Engine.Activated(this);
            }
        }

        internal void SetScene(SceneData scene)
        {
            sceneData = scene;
            foreach (var child in transform.children) child.gameObject.SetScene(scene);
        }

        private IEnumerable<Component> Alive() => components.Where(c => !c.destroyed);

        public T GetComponent<T>() => Alive().OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => Alive().FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => Alive().OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>() => Below(false).SelectMany(g => g.Alive().OfType<T>()).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Below(includeInactive).SelectMany(g => g.Alive().OfType<T>()).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => Above(includeInactive).SelectMany(g => g.Alive().OfType<T>()).FirstOrDefault();

        /// <summary>This object and its descendants, depth first.</summary>
        private IEnumerable<GameObject> Below(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Below(includeInactive)) yield return g;
        }

        private IEnumerable<GameObject> Above(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that was never defined gives an empty array here, and so null from
        /// FindGameObjectWithTag, unlike Unity, which throws for a tag missing from the tag
        /// manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
    }
}

// Stands in for the Unity player loop: object registry, lifecycle messages, scene loading and the frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public bool loaded, deferring;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly Dictionary<string, Action> registry = new Dictionary<string, Action>();
        internal static readonly List<(AsyncOperation op, Func<bool> run)> operations = new List<(AsyncOperation, Func<bool>)>();
        internal static readonly SceneData dontDestroy = new SceneData { loaded = true };
        internal static SceneData active, building, implicitScene;
        internal static int prefabDepth;

        /// <summary>None inside a prefab scope, else the scene being built, else the active one.</summary>
        internal static SceneData CreationScene()
        {
            if (prefabDepth > 0) return null;
            if (building != null) return building;
            if (active == null)
            {
                active = implicitScene = new SceneData { loaded = true };
                scenes.Add(active);
            }
            return active;
        }

        internal static bool Live(GameObject go) => go != null && go.sceneData != null && !go.sceneData.deferring && !go.destroyed;

        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name, int parameters = 0)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == parameters);
            return messages[(type, name)] = m;
        }

        /// <summary>Calls a message method by name; an exception is logged and the caller goes on, as in Unity.</summary>
        internal static object Send(object target, string name, params object[] args)
        {
            var m = FindMessage(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static void Awaken(Component c)
        {
            if (c is not Behaviour b || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Send(b, "OnDisable");
        }

        internal static void Activated(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Awaken(c);
            }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeInHierarchy) Activated(t.gameObject);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b) Disable(b);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) Deactivated(t.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go:
                    foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
                    foreach (var c in go.components.ToArray()) DestroyComponent(c);
                    go.transform.parentRef?.children.Remove(go.transform);
                    go.transform.parentRef = null;
                    go.destroyed = true;
                    objects.Remove(go);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static SceneData LoadScene(string pathOrName, bool single)
        {
            var path = registry.Keys.FirstOrDefault(p => p == pathOrName) ?? registry.Keys.FirstOrDefault(p => SceneName(p) == pathOrName);
            if (path == null)
            {
                Debug.LogError($"Scene '{pathOrName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            if (single) foreach (var s in scenes.Where(x => x != implicitScene).ToArray()) UnloadScene(s);
            var scene = new SceneData { deferring = true };
            scenes.Add(scene);
            var outer = building;
            building = scene;
            // The scene's builder runs at once, and its objects wake before this method returns.
            // Unity's SceneManager.LoadScene completes the load in the next frame.
            try { registry[path](); }
            finally { building = outer; scene.deferring = false; }
            scene.loaded = true;
            if (active == null || !active.loaded || active == implicitScene)
            {
                if (implicitScene != null)
                {
                    foreach (var go in objects.Where(g => g.sceneData == implicitScene)) go.sceneData = scene;
                    scenes.Remove(implicitScene);
                    implicitScene = null;
                }
                active = scene;
            }
            foreach (var go in objects.Where(g => g.sceneData == scene).ToArray())
                foreach (var c in go.components.ToArray())
                    if (go.activeInHierarchy) Awaken(c);
            return scene;
        }

        /// <summary>Queues an operation that runs at the start of each frame until it returns true.</summary>
        internal static T Later<T>(T op, Func<bool> run) where T : AsyncOperation
        {
            operations.Add((op, run));
            return op;
        }

        internal static string SceneName(string path) => System.IO.Path.GetFileNameWithoutExtension(path);

        internal static void UnloadScene(SceneData scene)
        {
            if (!scenes.Contains(scene) || scene == dontDestroy) return;
            foreach (var go in objects.Where(g => g.sceneData == scene && g.transform.parent == null).ToArray()) DestroyNow(go);
            scene.loaded = false;
            scenes.Remove(scene);
            if (active == scene) active = scenes.FirstOrDefault();
            if (active == implicitScene) implicitScene = null;
        }

        internal static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            TiltFive.Input.BeginFrame();

            var ops = operations.ToArray();
            operations.Clear();
            foreach (var (op, run) in ops)
                if (run()) op.Finish(); else operations.Add((op, run));

            for (bool more = true; more;)
            {
                more = false;
                foreach (var b in behaviours.ToArray())
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    more = true;
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
            }
            // This frame step sends only Update and LateUpdate. Unity's loop also calls
            // FixedUpdate at a fixed timestep ahead of Update.
            SendAll("Update");
            Coroutine.StepAll();
            DG.Tweening.DOTween.Step(Time.deltaTime);
            foreach (var b in behaviours.ToArray())
                if (b is Animator a && a.isActiveAndEnabled) a.Tick(Time.deltaTime);
            SendAll("LateUpdate");
            UI.Selectable.UpdateCanvasGroups();

            while (toDestroy.Count > 0)
            {
                var o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        private static void SendAll(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled && FindMessage(b.GetType(), message) != null) Send(b, message);
        }
    }
}

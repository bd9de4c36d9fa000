// Stands in for the Unity player's own side. Host-only: the start program (and tests) drive the stand-ins through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TiltFive;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>The host's controls: scenes, prefabs, frames, start-up methods, devices, animator tables and scene wiring.</summary>
    public static class HostPlayer
    {
        /// <summary>The build callback creates the scene's objects; their Awake/OnEnable run when it returns.</summary>
        public static void RegisterScene(string path, Action build) => Engine.registry[path] = build;

        /// <summary>Builds the scene at once and makes it the active scene.</summary>
        public static void LoadFirstScene(string path) => Engine.LoadScene(path, true);

        /// <summary>Objects created inside the scope are prefabs: in no scene, never found, nothing runs on them.</summary>
        public static IDisposable PrefabScope()
        {
            Engine.prefabDepth++;
            return new Scope();
        }

        private sealed class Scope : IDisposable
        {
            public void Dispose() => Engine.prefabDepth--;
        }

        /// <summary>One frame of 1/60 s: pending loads, Start, Update, coroutines, tweens, animators, LateUpdate, destroys.</summary>
        public static void Step() => Engine.Step(1f / 60f);

        /// <summary>Runs each [RuntimeInitializeOnLoadMethod(BeforeSceneLoad)] static method of the assemblies.</summary>
        public static void RunBeforeSceneLoad(params Assembly[] assemblies)
        {
            foreach (var method in assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
                         .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            {
                if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType != RuntimeInitializeLoadType.BeforeSceneLoad) continue;
                try { method.Invoke(null, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        public static void SetSystemLanguage(SystemLanguage language) => Application.systemLanguage = language;

        public static bool QuitRequested => Application.quitRequested;

        /// <summary>What the player does on exit: saves PlayerPrefs.</summary>
        public static void Shutdown() => PlayerPrefs.Save();

        /// <summary>Ends the game as a quit does, without saving, and clears the player's state, so that tests can start one game after another in a process.</summary>
        public static void Reset()
        {
            foreach (var go in Engine.objects.ToArray()) Engine.DestroyNow(go);
            Engine.toDestroy.Clear();
            Engine.scenes.Clear();
            Engine.registry.Clear();
            Engine.operations.Clear();
            Engine.active = Engine.building = Engine.implicitScene = null;
            Coroutine.all.Clear();
            DG.Tweening.DOTween.playing.Clear();
            Time.Reset();
            Input.Reset();
            TiltFive.Input.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            AssetBundle.Reset();
            Application.quitRequested = false;
            Application.systemLanguage = SystemLanguage.English;
        }

        /// <summary>Sends OnApplicationPause(paused) to every behaviour on an active object.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var b in Engine.behaviours.ToArray())
                if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Engine.Send(b, "OnApplicationPause", paused);
        }

        /// <summary>The input manager's virtual axes; each name serves both GetAxis and GetButton.</summary>
        public static void RegisterInputNames(params string[] names)
        {
            foreach (var name in names) Input.axes.TryAdd(name, 0);
        }

        public static void SetAxis(string name, float value)
        {
            Input.GetAxis(name);
            Input.axes[name] = value;
        }

        /// <summary>A tap: GetButtonDown is true for the whole next frame.</summary>
        public static void PressButton(string name)
        {
            Input.GetButton(name);
            Input.pressed.Add(name);
        }

        public static void HoldButton(string name, bool held)
        {
            Input.GetButton(name);
            if (!held) Input.held.Remove(name);
            else if (Input.held.Add(name)) Input.pressed.Add(name);
        }

        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;

        public static void SetGlassesConnected(PlayerIndex player, bool connected) => TiltFive.Input.glasses[player] = connected;

        /// <summary>The right wand, the only one the game reads.</summary>
        private static TiltFive.Input.WandState Wand(PlayerIndex player) => TiltFive.Input.Wand(player, ControllerIndex.Right);

        public static void SetWandConnected(PlayerIndex player, bool connected) => Wand(player).connected = connected;
        public static void SetWandStick(PlayerIndex player, Vector2 tilt) => Wand(player).stick = tilt;
        public static void SetWandTrigger(PlayerIndex player, float value) => Wand(player).trigger = value;

        /// <summary>A tap of a wand button: down for the whole next frame.</summary>
        public static void PressWandButton(PlayerIndex player, TiltFive.Input.WandButton button) => Wand(player).pressed.Add(button);

        /// <summary>Gives the animator its states; an enabled animator restarts at the default state.</summary>
        public static void SetAnimatorTable(Animator animator, AnimatorTable table)
        {
            animator.table = table;
            if (animator.isActiveAndEnabled) Engine.Send(animator, "OnEnable");
        }

        /// <summary>The blank asset of that type and name, the same one Resources gives for that name.</summary>
        public static T Asset<T>(string name) where T : Object => (T)Resources.Placeholder(typeof(T), name);

        /// <summary>Wires an event as a scene does: target.method(), or target.method(argument) for an int, bool or object argument.</summary>
        public static void AddPersistentListener(UnityEventBase unityEvent, Object target, string method, object argument)
        {
            var call = new PersistentCall { target = target, methodName = method };
            switch (argument)
            {
                case null: break;
                case int i: (call.kind, call.intArgument) = (ArgumentKind.Int, i); break;
                case bool b: (call.kind, call.boolArgument) = (ArgumentKind.Bool, b); break;
                case Object o: (call.kind, call.objectArgument) = (ArgumentKind.Object, o); break;
                default: throw new ArgumentException($"A persistent call cannot take a {argument.GetType().Name}.");
            }
            unityEvent.persistentCalls.Add(call);
        }

        /// <summary>An animator's states (name, length in seconds, events) and triggers (name to state); a state holds at its end.</summary>
        [Serializable]
        public sealed class AnimatorTable
        {
            public string defaultState;
            public List<AnimatorState> states = new List<AnimatorState>();
            public List<AnimatorTrigger> triggers = new List<AnimatorTrigger>();

            public AnimatorTable(string defaultState) { this.defaultState = defaultState; }

            public AnimatorTable State(string name, float length, params (float time, string method)[] events)
            {
                states.Add(new AnimatorState { name = name, length = length, events = events.Select(e => new AnimatorEvent { time = e.time, method = e.method }).ToList() });
                return this;
            }

            public AnimatorTable Trigger(string trigger, string state)
            {
                triggers.Add(new AnimatorTrigger { trigger = trigger, state = state });
                return this;
            }
        }

        [Serializable]
        public sealed class AnimatorState
        {
            public string name;
            public float length;
            public List<AnimatorEvent> events = new List<AnimatorEvent>();
        }

        [Serializable]
        public sealed class AnimatorEvent
        {
            public float time;
            public string method;
        }

        [Serializable]
        public sealed class AnimatorTrigger
        {
            public string trigger, state;
        }
    }
}

// Stands in for UnityEngine.Animator: plays the state table the host assigned (HostPlayer.AnimatorTable) and fires its events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal HostPlayer.AnimatorTable table;
        [NonSerialized] private readonly HashSet<int> triggers = new HashSet<int>();
        [NonSerialized] private HostPlayer.AnimatorState state;
        [NonSerialized] private float stateTime;
        [NonSerialized] private bool entered;

        /// <summary>FNV-1a, so the same name gives the same id in every run.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            names[(int)h] = name;
            return (int)h;
        }

        public void Play(string stateName)
        {
            var next = table?.states.FirstOrDefault(s => s.name == stateName);
            if (next == null) Debug.LogWarning($"Animator.GotoState: State could not be found: {stateName}");
            else Enter(next);
        }

        public void SetTrigger(int id)
        {
            triggers.Add(id);
            ApplyTriggers();
        }

        public void ResetTrigger(int id) => triggers.Remove(id);

        private void OnEnable()
        {
            triggers.Clear();
            state = null;
            var first = table?.states.FirstOrDefault(s => s.name == table.defaultState);
            if (first != null) Enter(first);
        }

        private void Enter(HostPlayer.AnimatorState next)
        {
            state = next;
            stateTime = 0;
            entered = true;
        }

        /// <summary>A set trigger with a target state moves there at once and is used up; while that state plays, it stays set.</summary>
        private void ApplyTriggers()
        {
            if (!isActiveAndEnabled || table == null) return;
            foreach (var id in triggers.ToArray())
            {
                var target = names.TryGetValue(id, out var name) ? table.triggers.FirstOrDefault(t => t.trigger == name) : null;
                if (target == null || target.state == state?.name) continue;
                triggers.Remove(id);
                Play(target.state);
            }
        }

        /// <summary>Advances the state by scaled time; an event fires when the state's time passes it.</summary>
        internal void Tick(float dt)
        {
            ApplyTriggers();
            if (state == null || dt <= 0) return;
            var current = state;
            float from = entered ? -1 : stateTime, to = stateTime + dt, end = Math.Min(to, current.length);
            entered = false;
            stateTime = to;
            foreach (var e in current.events.OrderBy(e => e.time))
            {
                if (e.time <= from + 1e-4f || e.time > end + 1e-4f) continue;
                foreach (var c in gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (!c.destroyed) Engine.Send(c, e.method);
                if (!isActiveAndEnabled || state != current || entered) return;
            }
        }
    }
}

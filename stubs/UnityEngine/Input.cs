// Stands in for the legacy UnityEngine.Input manager: a table of named virtual axes/buttons that the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static HashSet<string> pressed = new HashSet<string>();
        private static HashSet<string> down = new HashSet<string>();

        public static Vector3 mousePosition { get; internal set; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : throw Missing("Axis", axisName);
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => axes.ContainsKey(buttonName) ? held.Contains(buttonName) : throw Missing("Button", buttonName);
        public static bool GetButtonDown(string buttonName) => axes.ContainsKey(buttonName) ? down.Contains(buttonName) : throw Missing("Button", buttonName);

        internal static void Reset()
        {
            axes.Clear();
            ResetInputAxes();
            mousePosition = Vector3.zero;
        }

        /// <summary>Zeroes every axis and drops held buttons and pending presses.</summary>
        public static void ResetInputAxes()
        {
            foreach (var name in new List<string>(axes.Keys)) axes[name] = 0;
            held.Clear();
            pressed.Clear();
            down.Clear();
        }

        private static ArgumentException Missing(string kind, string name) =>
            new ArgumentException($"Input {kind} {name} is not setup.\n To change the input settings use: Edit -> Settings -> Input");

        /// <summary>A press made between frames reads as down for the whole next frame.</summary>
        internal static void BeginFrame()
        {
            down = pressed;
            pressed = new HashSet<string>();
        }
    }
}

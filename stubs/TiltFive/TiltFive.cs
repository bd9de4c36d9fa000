// Stands in for the Tilt Five SDK: glasses and wands are a table the host sets (HostPlayer), plus the SDK's scene components.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TiltFive
{
    public enum PlayerIndex : byte { None = 0, One = 1, Two = 2, Three = 3, Four = 4, FIRST = One, FOURTH = Four }

    public enum ControllerIndex { Right, Left }

    public enum WandOrientation { Normal, Clockwise90, Counterclockwise90, UpsideDown }

    public static class Input
    {
        public enum WandButton { T5, One, Two, Y, B, A, X, Stick }

        internal sealed class WandState
        {
            public bool connected;
            public Vector2 stick;
            public float trigger;
            public HashSet<WandButton> pressed = new HashSet<WandButton>(), down = new HashSet<WandButton>();
        }

        private static readonly Dictionary<(PlayerIndex, ControllerIndex), WandState> wands = new Dictionary<(PlayerIndex, ControllerIndex), WandState>();
        internal static readonly Dictionary<PlayerIndex, bool> glasses = new Dictionary<PlayerIndex, bool>();

        internal static void Reset()
        {
            wands.Clear();
            glasses.Clear();
        }

        internal static WandState Wand(PlayerIndex p, ControllerIndex c) => wands.TryGetValue((p, c), out var w) ? w : wands[(p, c)] = new WandState();

        /// <summary>Presses made between frames read as down for the whole next frame.</summary>
        internal static void BeginFrame()
        {
            foreach (var w in wands.Values) (w.down, w.pressed) = (w.pressed, new HashSet<WandButton>());
        }

        private static WandState Connected(ControllerIndex c, PlayerIndex p) => Wand(p, c) is { connected: true } w ? w : null;

        public static float GetTrigger(ControllerIndex controllerIndex, PlayerIndex playerIndex) => Connected(controllerIndex, playerIndex)?.trigger ?? 0;

        public static Vector2 GetStickTilt(ControllerIndex controllerIndex, PlayerIndex playerIndex) => Connected(controllerIndex, playerIndex)?.stick ?? Vector2.zero;

        public static bool GetButtonDown(WandButton button, ControllerIndex controllerIndex, PlayerIndex playerIndex) =>
            Connected(controllerIndex, playerIndex)?.down.Contains(button) ?? false;

        /// <summary>The TryGet forms fail while that wand is not connected.</summary>
        public static bool TryGetButtonDown(WandButton button, out bool buttonDown, ControllerIndex controllerIndex, PlayerIndex playerIndex)
        {
            buttonDown = GetButtonDown(button, controllerIndex, playerIndex);
            return Connected(controllerIndex, playerIndex) != null;
        }

        public static bool TryGetTrigger(out float triggerDisplacement, ControllerIndex controllerIndex, PlayerIndex playerIndex)
        {
            triggerDisplacement = GetTrigger(controllerIndex, playerIndex);
            return Connected(controllerIndex, playerIndex) != null;
        }

        public static bool TryGetStickTilt(out Vector2 stickTilt, ControllerIndex controllerIndex, PlayerIndex playerIndex)
        {
            stickTilt = GetStickTilt(controllerIndex, playerIndex);
            return Connected(controllerIndex, playerIndex) != null;
        }
    }

    public static class Player
    {
        public static bool IsConnected(PlayerIndex playerIndex) => Input.glasses.GetValueOrDefault(playerIndex);
    }

    public static class Wand
    {
        public static bool TryCheckConnected(out bool connected, PlayerIndex playerIndex, ControllerIndex controllerIndex)
        {
            connected = Input.Wand(playerIndex, controllerIndex).connected;
            return playerIndex != PlayerIndex.None;
        }
    }

    public class GameBoard : MonoBehaviour { }

    public class SingletonComponent<T> : MonoBehaviour where T : SingletonComponent<T>
    {
        private static T instance;

        public static T Instance => instance != null ? instance : instance = FindObjectOfType<T>();
    }

    [Serializable]
    public class SpectatorSettings
    {
        public PlayerIndex spectatedPlayer = PlayerIndex.One;
    }

    [Serializable]
    public class GlassesSettings
    {
        public LayerMask cullingMask = -1;
    }

    [Serializable]
    public class PlayerSettings
    {
        public GlassesSettings glassesSettings = new GlassesSettings();
    }

    public class TiltFiveManager2 : SingletonComponent<TiltFiveManager2>
    {
        public SpectatorSettings spectatorSettings = new SpectatorSettings();
        public PlayerSettings[] allPlayerSettings = { new PlayerSettings(), new PlayerSettings(), new PlayerSettings(), new PlayerSettings() };
    }
}

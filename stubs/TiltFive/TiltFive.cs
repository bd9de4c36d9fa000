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

        internal sealed class PlayerState
        {
            public bool glasses;
        }

        private static readonly Dictionary<(PlayerIndex, ControllerIndex), WandState> wands = new Dictionary<(PlayerIndex, ControllerIndex), WandState>();
        private static readonly Dictionary<PlayerIndex, PlayerState> players = new Dictionary<PlayerIndex, PlayerState>();

        internal static WandState Wand(PlayerIndex p, ControllerIndex c) => wands.TryGetValue((p, c), out var w) ? w : wands[(p, c)] = new WandState();
        internal static PlayerState Player(PlayerIndex p) => players.TryGetValue(p, out var s) ? s : players[p] = new PlayerState();

        /// <summary>Presses made between frames read as down for the whole next frame.</summary>
        internal static void BeginFrame()
        {
            foreach (var w in wands.Values) (w.down, w.pressed) = (w.pressed, new HashSet<WandButton>());
        }

        private static WandState Connected(ControllerIndex c, PlayerIndex p) => Wand(p, c) is { connected: true } w ? w : null;

        public static float GetTrigger(ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One) =>
            Connected(controllerIndex, playerIndex)?.trigger ?? 0;

        public static Vector2 GetStickTilt(ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One) =>
            Connected(controllerIndex, playerIndex)?.stick ?? Vector2.zero;

        public static bool GetButtonDown(WandButton button, ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One) =>
            Connected(controllerIndex, playerIndex)?.down.Contains(button) ?? false;

        /// <summary>The TryGet forms fail while that wand is not connected.</summary>
        public static bool TryGetButtonDown(WandButton button, out bool buttonDown, ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            var w = Connected(controllerIndex, playerIndex);
            buttonDown = w != null && w.down.Contains(button);
            return w != null;
        }

        public static bool TryGetTrigger(out float triggerDisplacement, ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            var w = Connected(controllerIndex, playerIndex);
            triggerDisplacement = w?.trigger ?? 0;
            return w != null;
        }

        public static bool TryGetStickTilt(out Vector2 stickTilt, ControllerIndex controllerIndex = ControllerIndex.Right, PlayerIndex playerIndex = PlayerIndex.One)
        {
            var w = Connected(controllerIndex, playerIndex);
            stickTilt = w?.stick ?? Vector2.zero;
            return w != null;
        }
    }

    public static class Player
    {
        /// <summary>Whether the player's glasses are connected.</summary>
        public static bool IsConnected(PlayerIndex playerIndex) => Input.Player(playerIndex).glasses;
    }

    public static class Wand
    {
        public static bool TryCheckConnected(out bool connected, PlayerIndex playerIndex, ControllerIndex controllerIndex = ControllerIndex.Right)
        {
            connected = Input.Wand(playerIndex, controllerIndex).connected;
            return playerIndex != PlayerIndex.None;
        }
    }

    public class GameBoard : MonoBehaviour { }

    public class SingletonComponent<T> : MonoBehaviour where T : SingletonComponent<T>
    {
        private static T instance;

        /// <summary>The scene's instance, found on first use.</summary>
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

using System;
using System.Linq;
using CustomAttributes;
using TiltFive;
using UnityEngine;

/// <summary>While resumed, a monitored player whose glasses or wand go missing opens the disconnected menu for all.</summary>
public class TiltFivePlayerMonitor : SceneSingletonBehaviour<TiltFivePlayerMonitor>
{
    private const int PlayersCount = 4;

    [Header("Dev")]
    [SerializeField, ReadOnly] private bool paused = true;

    /// <summary>Indexed by player, One at 0.</summary>
    private readonly bool[] monitoredPlayers = new bool[PlayersCount];

    protected override void Init() { }

    public void MonitorPlayer(PlayerIndex player) => monitoredPlayers[(int)player - 1] = true;

    public void ClearMonitoredPlayers() => Array.Clear(monitoredPlayers, 0, PlayersCount);

    public void Pause() => paused = true;

    public void Resume() => paused = false;

    public int GetMonitoredPlayerCount() => monitoredPlayers.Count(monitored => monitored);

    /// <summary>None (a present player in GetMissingPlayers) counts as monitored whenever any player is.</summary>
    public bool IsPlayerMonitored(PlayerIndex player)
    {
        return player == PlayerIndex.None ? GetMonitoredPlayerCount() > 0 : monitoredPlayers[(int)player - 1];
    }

    /// <summary>Per player: None for a monitored player who is present, else the player's own index.</summary>
    public PlayerIndex[] GetMissingPlayers()
    {
        var result = new PlayerIndex[PlayersCount];
        for (int i = 0; i < PlayersCount; i++)
        {
            var player = (PlayerIndex)(i + 1);
            result[i] = monitoredPlayers[i] && !IsMissing(player) ? PlayerIndex.None : player;
        }

        return result;
    }

    private static bool IsMissing(PlayerIndex player)
    {
        return !Player.IsConnected(player) || !(Wand.TryCheckConnected(out bool connected, player, ControllerIndex.Right) && connected);
    }

    private void Update()
    {
        for (int i = 0; i < PlayersCount && !paused; i++)
        {
            if (monitoredPlayers[i] && IsMissing((PlayerIndex)(i + 1)))
            {
                // Paused at once, so the menu opens a single time.
                paused = true;
                SceneSingletonBehaviour<MenuManager>.Instance.ShowAllPlayers(MenuType.Tilt5PlayerMonitor);
            }
        }
    }
}

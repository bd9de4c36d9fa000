using System.Linq;
using CustomAttributes;
using TiltFive;
using UnityEngine;

/// <summary>
/// Watches the glasses and wands of the players in a round. While resumed, a monitored player who
/// goes missing opens the disconnected menu for all players (which pauses the game).
/// </summary>
public class TiltFivePlayerMonitor : SceneSingletonBehaviour<TiltFivePlayerMonitor>
{
    private const int PlayersCount = 4;

    [Header("Dev")]
    [SerializeField]
    [ReadOnly]
    private bool paused = true;

    /// <summary>
    /// Indexed by player, One at 0.
    /// </summary>
    private readonly bool[] monitoredPlayers = new bool[PlayersCount];

    protected override void Init()
    {
        ClearMonitoredPlayers();
    }

    public void MonitorPlayer(PlayerIndex p)
    {
        monitoredPlayers[(int)p - 1] = true;
    }

    public void ClearMonitoredPlayers()
    {
        for (int i = 0; i < PlayersCount; i++)
        {
            monitoredPlayers[i] = false;
        }
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public int GetMonitoredPlayerCount() => monitoredPlayers.Count(monitored => monitored);

    /// <summary>
    /// None stands for a present player in GetMissingPlayers, so it counts as monitored whenever
    /// any player is.
    /// </summary>
    public bool IsPlayerMonitored(PlayerIndex p)
    {
        return p == PlayerIndex.None ? GetMonitoredPlayerCount() > 0 : monitoredPlayers[(int)p - 1];
    }

    /// <summary>
    /// One slot per player: None for a monitored player who is present, the player's own index for
    /// a monitored player who is missing and for a player who is not monitored.
    /// </summary>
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

    /// <summary>
    /// Missing: glasses or the right wand not connected.
    /// </summary>
    private static bool IsMissing(PlayerIndex player)
    {
        return !Player.IsConnected(player) || !(Wand.TryCheckConnected(out bool connected, player, ControllerIndex.Right) && connected);
    }

    private void Update()
    {
        if (paused)
        {
            return;
        }

        for (int i = 0; i < PlayersCount; i++)
        {
            if (monitoredPlayers[i] && IsMissing((PlayerIndex)(i + 1)))
            {
                // Paused at once, so the menu opens a single time even before its handler pauses
                // the game.
                paused = true;
                SceneSingletonBehaviour<MenuManager>.Instance.ShowAllPlayers(MenuType.Tilt5PlayerMonitor);
                return;
            }
        }
    }
}

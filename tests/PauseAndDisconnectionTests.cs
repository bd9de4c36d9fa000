/*
 * Drives pause, the perks menus and a missing player in-process, mostly with player 1's wand
 * trigger, and reads the last show printed after each command block. Begin starts offline with
 * seed 1, clicks through to the mode choice and picks a mode, Coop two steps down or the first
 * when empty. The tests then check the time scale, the sounds and which menu each of the four
 * players sees. Others call GameManager, MenuManager and TiltFivePlayerMonitor directly for their
 * rules.
 */
using System.Linq;
using TiltFive;
using UnityEngine;
using Xunit;

/// <summary>The pause and a disconnected player, and the rules they rest on.</summary>
[Collection("InGame")]
public class PauseAndDisconnectionTests
{
    /// <summary>
    /// A full trigger pull for 2 frames, then release for 2.
    /// </summary>
    private const string Click = "wand 1 trigger 1\nframes 2\nwand 1 trigger 0\nframes 2\n";
    private const string Down = "wand 1 stick 0 -1\nframes 2\nwand 1 stick 0 0\nframes 2\n";

    /// <summary>
    /// The lines of the last show printed by the commands.
    /// </summary>
    private static string[] Show(string commands) => HostRunner.Shows(InGame.Run(commands + "show")).Last();

    private static void Begin(string mode)
    {
        InGame.Start("--seed", "1", "--offline");
        InGame.Run("frames 600\n" + Click + "frames 60\n" + mode + Click + "frames 60");
    }

    private const string Coop = Down + Down + Click + "frames 60\n";

    private static void AllIn(string[] show, string menu)
    {
        for (int p = 1; p <= 4; p++) Assert.Contains(show, l => l.StartsWith($"P{p} menu {menu}"));
    }

    [Fact]
    public void PauseOpensForAllStopsTimeAndSoundsAndItsButtonsWork()
    {
        InGame.Start("--seed", "1", "--offline");
        var menu = Show("frames 600\npress Pause\nframes 2\n");
        Assert.Contains("P1 menu Main sel Play \"Play\" #000000 | \"Options\" \"Statistics\" \"Leaderboards\" \"Credits\" \"Exit\"", menu);
        var prepare = Show(Click + "frames 60\n" + Click + "frames 60\nwand 1 press T5\nframes 2\n");
        // The T5 press pauses: the frame line ends with time scale 0 and every player gets the
        // Pause menu with Resume selected.
        Assert.Contains(prepare, l => l.StartsWith("frame ") && l.EndsWith("timescale 0.00"));
        Assert.Contains("state Prepare mode Survival logo off", prepare);
        AllIn(prepare, "Pause sel Resume \"Resume\"");
        // Clicking Resume closes player 1's menu.
        Assert.Contains("P1 menu -", Show(Click));
        // Pushing the move axis starts a wave, whose announcer sound is listed four times.
        var started = Show("axis MoveVertical1 1\nframes 40\naxis MoveVertical1 0\nframes 2\n");
        Assert.Contains("sounds announcer_new_wave x4", started);
        // A quick pause on and off leaves all players in Pause, no sounds and time stopped; the
        // next click resumes and adds ui_click.
        var paused = Show("pause on\nframes 1\npause off\nframes 1\n");
        AllIn(paused, "Pause");
        Assert.Contains("sounds -", paused);
        Assert.Contains(paused, l => l.EndsWith("timescale 0.00"));
        var resumed = Show(Click);
        Assert.Contains(resumed, l => l.EndsWith("timescale 1.00"));
        Assert.Contains("sounds announcer_new_wave x4 ui_click", resumed);
        // One step down and a click go back to Prepare; two steps down and a click leave to the
        // main menu with time running.
        Assert.Contains("state Prepare mode Survival logo off", Show("press Pause\nframes 2\n" + Down + Click));
        var main = Show("press Pause\nframes 2\n" + Down + Down + Click);
        Assert.Contains("state Menu mode Survival logo on", main);
        Assert.Contains(main, l => l.EndsWith("timescale 1.00"));
    }

    [Fact]
    public void DisconnectedPlayerPausesShowsStatusesAndResumesOrLeaves()
    {
        Begin(Coop);
        // Both heroes move before player 2's wand goes off; player 1's axes, 0.447 and 0.894, make
        // a push of length close to 1.
        InGame.Run("axis MoveHorizontal1 0.447\naxis MoveVertical1 0.894\naxis MoveHorizontal2 1\nframes 24\naxis MoveHorizontal2 0\n" +
                   "frames 4\naxis MoveHorizontal1 0\naxis MoveVertical1 0\nframes 10");
        // Losing player 2's wand stops time and shows the monitor to every player; player 2's line
        // lists one player ready and one missing a wand.
        var wand = Show("wand 2 wand off\nframes 2\n");
        AllIn(wand, "Tilt5PlayerMonitor");
        Assert.Contains(wand, l => l.StartsWith("P2 menu Tilt5PlayerMonitor sel Main \"Main menu\"")
            && l.EndsWith("| \"Waiting for missing player / to reconnect...\" \"Ready\" \"Missing / Wand\""));
        Assert.Contains(wand, l => l.EndsWith("timescale 0.00"));
        Assert.Contains(Show("wand 2 glasses off\nframes 2\n"), l => l.StartsWith("P2 menu") && l.EndsWith("\"Ready\" \"Missing / Glasses\""));
        // With both devices back all players are offered Resume; a click resumes the Coop round,
        // and losing the wand again then Main menu leaves to the menu.
        var back = Show("wand 2 wand on\nwand 2 glasses on\nframes 2\n");
        Assert.Contains(back, l => l.StartsWith("P2 menu") && l.EndsWith("| \"All players connected! / Resume game?\" \"Main menu\" \"Back\""));
        AllIn(back, "Tilt5PlayerMonitor sel Resume \"Resume\" #000000");
        var resumed = Show(Click);
        Assert.Contains("state Started mode Coop logo off", resumed);
        Assert.Contains(resumed, l => l.EndsWith("timescale 1.00"));
        AllIn(Show("wand 2 wand off\nframes 2\n"), "Tilt5PlayerMonitor sel Main");
        Assert.Contains("state Menu mode Coop logo on", Show(Click));
    }

    [Fact]
    public void TimeScaleSetWhilePausedWaitsForResumeAndZeroDeltaHoldsTheStateMachine()
    {
        Begin("");
        var game = GameManager.Instance;
        game.Pause();
        // Set while paused, the new scale waits for Resume; the round stays in Prepare for the 5
        // paused frames although the hero now has a pistol, and starts one frame after Resume.
        game.TimeScale = 0.5f;
        Assert.Equal(0f, Time.timeScale);
        HeroesManager.Instance.GetHero(0).SetWeapon(WeaponType.Pistol, false);
        InGame.Run("frames 5");
        Assert.Equal(GameState.Prepare, game.CurrentGameState);
        game.Resume();
        Assert.Equal(0.5f, Time.timeScale);
        InGame.Run("frames 1");
        Assert.Equal(GameState.Started, game.CurrentGameState);
        game.TimeScale = 1f;
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PerksMenusPauseUntilTheLastOneCloses()
    {
        Begin(Coop);
        // Two frames after arming both heroes the round is Started.
        foreach (var p in new[] { 0, 1 }) HeroesManager.Instance.GetHero(p).SetWeapon(WeaponType.Pistol, false);
        InGame.Run("frames 2");
        Assert.Equal(GameState.Started, GameManager.Instance.CurrentGameState);
        // Time stays stopped until the last of the two perks menus closes.
        MenuManager.Instance.ShowAllPlayers(MenuType.Perks, true);
        Assert.Equal(0f, Time.timeScale);
        MenuManager.Instance.Close(PlayerIndex.One, MenuType.Perks);
        Assert.Equal(0f, Time.timeScale);
        MenuManager.Instance.Close(PlayerIndex.Two, MenuType.Perks);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MonitorTellsMissingFromReadyPlayers()
    {
        Begin("");
        var monitor = TiltFivePlayerMonitor.Instance;
        monitor.ClearMonitoredPlayers();
        Assert.False(monitor.IsPlayerMonitored(PlayerIndex.None));
        monitor.MonitorPlayer(PlayerIndex.Two);
        monitor.MonitorPlayer(PlayerIndex.Three);
        InGame.Run("wand 3 glasses off");
        // One slot per player with None where that player is present: with player 3's glasses off
        // only player 2 counts as present.
        Assert.Equal(new[] { PlayerIndex.One, PlayerIndex.None, PlayerIndex.Three, PlayerIndex.Four }, monitor.GetMissingPlayers());
        // None counts as monitored once players are monitored; One, never monitored, does not.
        Assert.True(monitor.IsPlayerMonitored(PlayerIndex.None) && monitor.IsPlayerMonitored(PlayerIndex.Three));
        Assert.False(monitor.IsPlayerMonitored(PlayerIndex.One));
        InGame.Run("wand 3 glasses on\nwand 2 wand off");
        Assert.Equal(new[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.None, PlayerIndex.Four }, monitor.GetMissingPlayers());
        // Of the listed slots only Two and the None slot are monitored.
        Assert.Equal(2, monitor.GetMissingPlayers().Count(p => monitor.IsPlayerMonitored(p)));
    }
}

/*
 * Drives the program in-process with command strings and checks the splash timing, menu steps with
 * the wand stick and trigger, and the helpers under the menus by reading game objects directly.
 * StartInMenu starts with seed 1 and runs Skip, so later steps begin in the main menu. One test
 * instead runs the host as its own process through HostRunner and reads its printed shows. The
 * class joins the InGame collection because each Start replaces the player's shared static state.
 */
using System.Collections.Generic;
using System.Linq;
using TiltFive;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The launch, the menus with the wands and the rules they rest on.</summary>
[Collection("InGame")]
public class MenuTests
{
    /// <summary>Skips the first two splashes; the Game scene is in once the last one starts.</summary>
    private const string Skip = "frames 1\npress Submit\nframes 65\npress Submit\nframes 80";

    /// <summary>
    /// Each repetition pushes the stick for one frame and centres it for one, so each one counts as
    /// a separate step rather than a held stick.
    /// </summary>
    private static string Move(int p, string xy, int times = 1) =>
        string.Concat(Enumerable.Repeat($"wand {p} stick {xy}\nframes 1\nwand {p} stick 0 0\nframes 1\n", times));

    /// <summary>
    /// The cast relies on the current event system being the TiltFive one, which answers for the
    /// selection of each player.
    /// </summary>
    private static TiltFiveEventSystem Events => (TiltFiveEventSystem)EventSystem.current;

    /// <summary>
    /// Null when the player has nothing selected.
    /// </summary>
    private static Selectable Selected(PlayerIndex p) => Events.TryGetSelected(p, out var s) ? s : null;

    private static void StartInMenu()
    {
        InGame.Start("--seed", "1");
        InGame.Run(Skip);
    }

    [Fact]
    public void SplashesInTurnASkipCutsOnlyItsHoldThenTheMainMenuForAll()
    {
        InGame.Start("--seed", "1");
        var starts = new List<string>();
        string last = null;
        // Advances one frame a step and records, with its frame number, each change of the first
        // CanvasGroup under the LoadingController, or "Game" once that controller is gone; 400
        // frames is only an upper bound.
        for (int f = 1; f <= 400; f++)
        {
            // The press at frame 40 falls inside the first splash; the expected starts show it
            // cuts only that splash's hold, as the later splashes keep their own timing.
            InGame.Run(f == 40 ? "press Submit\nframes 1" : "frames 1");
            var loading = Object.FindObjectOfType<LoadingController>();
            var shown = loading == null ? "Game" : loading.GetComponentsInChildren<CanvasGroup>().Select(g => g.name).FirstOrDefault();
            if (shown != null && shown != last) starts.Add($"{last = shown} {f}");
            if (loading == null) break;
        }
        // The studio splash lasts 224 - 71 = 153 frames, and the Game scene is in 3 frames after
        // the last splash starts.
        Assert.Equal(new[] { "SplashTiltFive 1", "SplashStudio 71", "SplashGame 224", "Game 227" }, starts);

        var show = InGame.Run("frames 5\nshow");
        Assert.Contains("state Menu mode Survival logo on", show);
        for (int p = 1; p <= 4; p++) Assert.Contains($"P{p} menu Main sel Play \"Play\"", show);
        Assert.Contains("hero 0 alive 100/100 unarmed at 0.00,0.00 NonInteractive", show);
        Assert.Contains("music music_menu", show);

        // The menu wave passes the centre again every 3 s.
        var rises = new List<int>();
        bool up = false;
        for (int f = 0; f < 200; f++)
        {
            InGame.Run("frames 1");
            // A height above 0.01 at the centre means the wave is over it; a rise is recorded only
            // on the frame it goes from low to high.
            bool now = HexManager.Instance.GetHeight(Vector2.zero) > 0.01f;
            if (now && !up) rises.Add(f);
            up = now;
        }
        // The rises are 174 frames apart; with a 3 s period that is 58 frames a second.
        Assert.Equal(new[] { 0, 174 }, rises);
    }

    [Fact]
    public void LoadingWithOneSceneBundleLoadsTheGameScene()
    {
        InGame.Start("--seed", "1");
        var one = new AssetBundleSettings();
        // A settings object with a single scene bundle is built from JSON and written into the
        // controller's private scenesBundles field by reflection before Skip runs, so loading must
        // still reach the Menu state with that one bundle.
        JsonUtility.FromJsonOverwrite("{infos:[{path:'Bundles/arena_night.bundle'}]}", one);
        typeof(LoadingController).GetField("scenesBundles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Object.FindObjectOfType<LoadingController>(), one);
        Assert.Contains("state Menu", InGame.Run(Skip + "\nframes 5\nshow"));
    }

    [Fact]
    public void PlayersOneAndThreeWalkTheMainMenuPagesWithTheWandsThenExit()
    {
        // Presses A on the wand of player p, waits the given frames (40 by default) and prints a
        // show.
        string A(int p, int frames = 40) => $"wand {p} press A\nframes {frames}\nshow\n";
        var output = HostRunner.Run(Skip + "\n" + Move(1, "0 -1") + "show\nframes 20\n" + A(1, 1) + "frames 40\n" +
            Move(1, "0 -1", 5) + A(1) + Move(1, "0 -1") + A(1) + A(1) + A(1) + Move(1, "0 -1", 3) + A(1) +
            Move(1, "0 -1", 3) + A(1) + Move(1, "1 0", 6) + A(1) +
            Move(3, "0 -1", 4) + A(3) + A(3) + A(3) + Move(3, "0 -1") + A(3) + Move(3, "0 -1", 5) + "wand 3 press A\nframes 5\n");
        var shows = HostRunner.Shows(output).Select(s => string.Join("\n", s)).ToArray();
        // Single fails the test if a show has no line, or more than one, for that player's menu.
        string P(int show, int p) => shows[show].Split('\n').Single(l => l.StartsWith($"P{p} menu"));

        // One step down moves player 1 from Play to Options while player 3 stays on Play, so each
        // wand drives only its own player's menu.
        Assert.StartsWith("P1 menu Main sel Options \"Options\" #000000 |", P(0, 1));
        Assert.StartsWith("P3 menu Main sel Play", P(0, 3));
        Assert.EndsWith("sounds ui_select", shows[0]);
        Assert.StartsWith("P1 menu Options sel MusicVolume", P(1, 1));
        Assert.EndsWith("sounds ui_click", shows[1]);
        Assert.StartsWith("P1 menu Main sel Options", P(2, 1));
        Assert.StartsWith("P1 menu Statistics sel Back", P(3, 1));
        Assert.StartsWith("P1 menu Main sel Play", P(4, 1));
        Assert.StartsWith("P1 menu ModeSelect sel Survival", P(5, 1));
        Assert.StartsWith("P1 menu Main sel Play", P(6, 1));
        Assert.StartsWith("P1 menu Leaderboards sel Survival", P(7, 1));
        Assert.Contains("ranks 50", P(7, 3));
        Assert.StartsWith("P1 menu Main sel Scoreboards", P(8, 1));
        for (int p = 2; p <= 4; p++) Assert.StartsWith($"P{p} menu Main sel Play", P(8, p));
        Assert.StartsWith("P3 menu TILT5Credits sel Next", P(9, 3));
        Assert.StartsWith("P3 menu BSCredits sel Previous", P(10, 3));
        Assert.StartsWith("P3 menu TILT5Credits sel Next", P(11, 3));
        Assert.StartsWith("P3 menu Main sel Play", P(12, 3));
        Assert.Equal(13, shows.Length);
        // The output must end with the exit line after player 3's last press.
        Assert.Matches(@"exit at frame \d+\s*$", output);
    }

    [Fact]
    public void StickMovesOneStepUntilReleasedTriesTheWeakerAxisAndStaysWhereNothingLies()
    {
        StartInMenu();
        var play = Selected(PlayerIndex.One);
        // Held down for 10 frames the stick steps once only; easing to -0.2 is not a release, so
        // going back to -1 adds nothing and Play goes only to Options.
        InGame.Run("wand 1 stick 0 -1\nframes 10\nwand 1 stick 0 -0.2\nframes 1\nwand 1 stick 0 -1\nframes 1");
        var options = Selected(PlayerIndex.One);
        Assert.Equal("Options", options.name);
        // Passing through 0.1 releases, so the next full down steps on to Statistics.
        InGame.Run("wand 1 stick 0 0.1\nframes 1\nwand 1 stick 0 -1\nframes 1");
        Assert.Equal("Statistics", Selected(PlayerIndex.One).name);
        // Statistics to Play takes two steps up, so the mostly-right push at 0.9,0.4 must step by
        // its weaker upward part.
        InGame.Run("wand 1 stick 0 0\nframes 1\n" + Move(1, "0.9 0.4") + Move(1, "-0.4 0.9"));
        Assert.Equal("Play", Selected(PlayerIndex.One).name);
        // Nothing lies up from Play or mostly left of it, so the same object stays selected;
        // player 3's selection is untouched.
        InGame.Run(Move(1, "0 1") + Move(1, "-0.9 0.4"));
        Assert.Same(play, Selected(PlayerIndex.One));
        Assert.Equal("Play", Selected(PlayerIndex.Three).name);
        // The selected item's text is black and an unselected one white.
        Assert.Equal(Color.black, play.GetComponentInChildren<TMP_Text>().color);
        Assert.Equal(Color.white, options.GetComponentInChildren<TMP_Text>().color);
    }

    [Fact]
    public void TriggerPressesAtItsThresholdRearmsBelowReleaseAndCancelWinsAndUndoesTheConfirmation()
    {
        StartInMenu();
        InGame.Run(Move(1, "0 -1") + "wand 1 press A\nframes 40");
        Assert.Equal("MusicVolume", Selected(PlayerIndex.One).name);
        // Waits 30 frames, runs the commands and one more frame, and reports whether the show
        // lists a ui_click sound.
        bool Click(string commands) => InGame.Run($"frames 30\n{commands}\nframes 1\nshow").Contains("ui_click");
        // Below 0.5 the trigger does not press; at 0.5 it does.
        Assert.False(Click("wand 1 trigger 0.49"));
        Assert.True(Click("wand 1 trigger 0.5"));
        // Rearmed at 0, the trigger still gives no click: the press above left the selection
        // confirmed.
        Assert.False(Click("wand 1 trigger 0\nframes 1\nwand 1 trigger 0.5"));
        // B first undoes the confirmation, so A clicks again.
        Assert.True(Click("wand 1 press B\nframes 1\nwand 1 press A"));
        // A and B in the same frame: cancel wins, no click, and the confirmation from the line
        // above is undone.
        Assert.False(Click("wand 1 press A\nwand 1 press B"));
        // The trigger has stayed at 0.5 since earlier; dropping to 0.4 does not rearm it, while
        // 0.35 does.
        Assert.False(Click("wand 1 trigger 0.4\nframes 1\nwand 1 trigger 0.5"));
        Assert.True(Click("wand 1 trigger 0.35\nframes 1\nwand 1 trigger 0.5"));
        Object.FindObjectOfType<TiltFiveInputModule>().SubmitButtons = new TiltFive.Input.WandButton[0];
        // With the submit buttons emptied the trigger still submits, once B has undone the
        // confirmation from the previous click.
        Assert.True(Click("wand 1 press B\nwand 1 trigger 0\nframes 1\nwand 1 trigger 1"));
    }

    [Fact]
    public void MenuManagerShowDeactivatesTheOthersBeforeActivatingHideAndCloseReactivateThem()
    {
        StartInMenu();
        var play = Selected(PlayerIndex.One);
        var main = play.GetComponentInParent<MenuComponent>();
        // Runs twice, leaving the credits once by Hide and once by Close; both ways must give back
        // the main menu's raycasts and player 1's first selection.
        foreach (var close in new[] { false, true })
        {
            MenuManager.Instance.Show(PlayerIndex.One, MenuType.TILT5Credits);
            var credits = Selected(PlayerIndex.One).GetComponentInParent<MenuComponent>();
            Assert.Equal("Next", Selected(PlayerIndex.One).name);
            // The main menu keeps showing but stops taking raycasts, and credits become the last
            // sibling, drawn over the others.
            Assert.True(main.IsShowing());
            Assert.False(main.GetComponent<CanvasGroup>().blocksRaycasts);
            Assert.True(credits.GetComponent<CanvasGroup>().blocksRaycasts);
            Assert.Same(credits.transform, credits.transform.parent.GetChild(credits.transform.parent.childCount - 1));
            if (close) MenuManager.Instance.Close(credits.gameObject);
            else MenuManager.Instance.Hide(PlayerIndex.One, MenuType.TILT5Credits);
            Assert.False(credits.IsShowing());
            Assert.True(main.GetComponent<CanvasGroup>().blocksRaycasts);
            Assert.Same(play, Selected(PlayerIndex.One));
        }
    }

    [Fact]
    public void CanvasGroupLockerLocksThePlayersOtherGroupsOnceAndRestoresTheirOwnStates()
    {
        InGame.Start();
        CanvasGroup Group(string name, CanvasGroup parent, System.Type extra = null)
        {
            // Distinct drops the repeated RectTransform when no extra component is asked for.
            var go = new GameObject(name, new[] { typeof(RectTransform), typeof(CanvasGroup), extra ?? typeof(RectTransform) }.Distinct().ToArray());
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go.GetComponent<CanvasGroup>();
        }
        var root = Group("Player", null, typeof(PlayerIdentifier));
        var menu = Group("Menu", root);
        var inner = Group("Inner", menu);
        var other = Group("Other", root);
        var off = Group("Off", root);
        off.blocksRaycasts = false;
        // Foreign sits under a second PlayerIdentifier root, so locking for the first player
        // leaves it alone.
        var foreign = Group("Foreign", Group("Player2", null, typeof(PlayerIdentifier)));
        var locker = new CanvasGroupLocker();
        locker.LockAllButNotInTransform(menu.transform);
        // Locking a second time must not record the already locked states, or UnlockAll would give
        // Other back false.
        locker.LockAllButNotInTransform(menu.transform);
        // Only Other is locked: root is an ancestor of Menu, Inner lies inside it, Off was already
        // off and Foreign belongs to another player.
        Assert.Equal(new[] { true, true, true, false, false, true }, new[] { root, menu, inner, other, off, foreign }.Select(g => g.blocksRaycasts));
        locker.UnlockAll();
        // Off keeps its own false after the unlock.
        Assert.Equal(new[] { true, true, true, true, false, true }, new[] { root, menu, inner, other, off, foreign }.Select(g => g.blocksRaycasts));
    }

    [Fact]
    public void SelectableSoundIsMutedInItsEnableFrameAndPlaysOncePerSelection()
    {
        StartInMenu();
        InGame.Run("frames 30");
        // The item below player 1's selection, with its sound component.
        var sound = Selected(PlayerIndex.One).FindSelectableOnDown().GetComponent<SelectableSoundComponent>();
        var data = new BaseEventData(Events);
        // Counts the AudioManager's sources now playing the ui_select clip.
        int Plays() => AudioManager.Instance.GetComponentsInChildren<AudioSource>().Count(s => s.isPlaying && s.clip?.name == "ui_select");
        // Disabling and enabling again mutes the sound for the rest of that frame, so a select
        // then plays nothing.
        sound.enabled = false;
        Assert.False(sound.CanPlaySound);
        sound.enabled = true;
        Assert.False(sound.CanPlaySound);
        sound.OnSelect(data);
        Assert.Equal(0, Plays());
        InGame.Run("frames 1");
        Assert.True(sound.CanPlaySound);
        // One frame on it can play, yet a select without a deselect is the same selection and
        // stays silent; deselect then select plays exactly once.
        sound.OnSelect(data);
        Assert.Equal(0, Plays());
        sound.OnDeselect(data);
        sound.OnSelect(data);
        Assert.Equal(1, Plays());
    }
}

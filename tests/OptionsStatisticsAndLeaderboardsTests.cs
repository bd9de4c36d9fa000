/*
 * Drives the options, statistics and leaderboards pages and the error popups in-process with
 * player 1's wand, reading player 1's menu line from each show and the saved PlayerPrefs.json.
 * Open starts the program, waits 600 frames for the main menu, steps down item times and presses
 * A. A local Ranks class replaces the network ranking service, so a test can see each own, send
 * and list request and choose the ranks returned; Use installs it over a saved Survival high
 * score. The remaining tests call small rules directly, some private ones by reflection: option
 * steps, offline ranks, equality and popup texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Options, statistics, leaderboards and popups, and the rules they rest on.</summary>
[Collection("InGame")]
public class OptionsStatisticsAndLeaderboardsTests
{
    const string Down = "0 -1", Up = "0 1", Right = "1 0", Left = "-1 0";
    /// <summary>
    /// A waits 30 frames after the press, B only 5.
    /// </summary>
    const string A = "wand 1 press A\nframes 30\n", B = "wand 1 press B\nframes 5\n";

    /// <summary>
    /// Each tap holds the stick 2 frames and centres it 2, so n taps are n separate steps.
    /// </summary>
    static string Tap(string xy, int n = 1) => string.Concat(Enumerable.Repeat($"wand 1 stick {xy}\nframes 2\nwand 1 stick 0 0\nframes 2\n", n));

    /// <summary>Starts, waits for the main menu and presses its item (1 Options, 2 Statistics, 3 Leaderboards).</summary>
    static void Open(int item, params string[] options)
    {
        InGame.Start(options);
        InGame.Run("frames 600\n" + Tap(Down, item) + A);
    }

    /// <summary>
    /// The last player 1 menu line printed after the commands and one show.
    /// </summary>
    static string P1(string commands) => InGame.Run(commands + "show").Split('\n').Last(l => l.StartsWith("P1 menu"));

    /// <summary>
    /// The prefs file in the program's data folder, read and parsed afresh at each use.
    /// </summary>
    static JObject Saved => JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));

    [Fact]
    public void OptionsStepWrapFollowAndAreKept()
    {
        Open(1);
        // With nothing saved the music volume starts at 100, so one step right wraps it to 0, as
        // in the first IncrementIntPref case below.
        Assert.Contains("sel MusicVolume \"Music volume\" \"0\"", P1(Tap(Right)));
        Assert.Contains("music music_menu 0.00", InGame.Run("show"));
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured to catch the Twitch item's log line; the earlier writer is
        // put back after.
        Console.SetOut(log);
        // Two steps left take the music from 0 to 100 and then 95; sound volume and brightness
        // each go one step left from 100 to 95; A sets chat commands to On and the next A presses
        // Twitch.
        var output = InGame.Run(Tap(Left, 2) + Tap(Down) + Tap(Left) + Tap(Down) + Tap(Left) + Tap(Down) + A + Tap(Down) + A + "show");
        Console.SetOut(console);
        Assert.Contains("\"Music volume\" \"95\" \"Sound volume\" \"95\" \"Brightness\" \"95\" \"Chat commands\" \"On\"", output);
        Assert.Contains("screen brightness 0.95", output);
        Assert.Contains("music music_menu 0.95", output);
        Assert.Contains("Twitch is pressed", log.ToString());
        // Each AudioSource whose name starts with Sound follows the sound volume, to 3 decimal
        // places.
        Assert.All(AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.name.StartsWith("Sound")), s => Assert.Equal(0.95f, s.volume, 3));
        // Twitch leaves its selection confirmed; cancel frees it for Back, whose closing saves.
        Assert.StartsWith("P1 menu Main", P1(B + Tap(Down) + A));

        // Restarts over the same data folder while keeping the output writer, so the three 95s,
        // the brightness and the music volume must come back from the saved file.
        GameHost.Program.Start("--data", Application.persistentDataPath);
        output = InGame.Run("frames 600\n" + Tap(Down) + A + "show");
        Assert.Contains("sel MusicVolume \"Music volume\" \"95\" #000000 | \"Options\" \"Sound volume\" \"95\" \"Brightness\" \"95\" \"Chat commands\" \"On\"", output);
        Assert.Contains("screen brightness 0.95", output);
        Assert.Contains("music music_menu 0.95", output);
    }

    [Fact]
    public void StatisticsCountViewsScrollAndShowTheRound()
    {
        Open(2);
        var line = P1("");
        // One view per player's menu: all four players see it.
        Assert.Contains("\"Statistics views\" \"4\"", line);
        // The same count is saved.
        Assert.Equal(4, (int)Saved["Stats_StatViews"]);
        // One step down moves the scroll from 1.00 to 0.80.
        Assert.EndsWith("scroll 1.00", line);
        Assert.EndsWith("scroll 0.80", P1(Tap(Down)));

        // The presses and player 1's move axis held up for 40 frames start a round, which then
        // runs in chunks of 600 frames, up to 20 of them, until it is Finished.
        InGame.Run(A + A + "frames 30\n" + A + "axis MoveVertical1 1\nframes 40\naxis MoveVertical1 0");
        for (int i = 0; i < 20 && GameManager.Instance.CurrentGameState != GameState.Finished; i++) InGame.Run("frames 600");
        Assert.Equal(GameState.Finished, GameManager.Instance.CurrentGameState);
        // Reopened, statistics show the saved Survival high score with group separators, and the
        // views count has doubled to 8 after the second visit.
        line = P1(Tap(Down) + A + Tap(Down, 2) + A);
        Assert.Contains($"\"Survival\" \"{(int)Saved["Stats_HiscoreSurvival"]:N0}\"", line);
        Assert.True((int)Saved["Stats_HiscoreSurvival"] > 0);
        Assert.Contains("\"Statistics views\" \"8\"", line);
    }

    [Fact]
    public void LeaderboardsPageSwitchAndScroll()
    {
        Open(3, "--seed", "1");
        // With seed 1 the global page lists ranks 1 to 50, scores falling 150 a rank from 34500 to
        // 27150.
        Assert.Contains("ranks 50 #1 \"Player 1\" 34500 .. #50 \"Player 50\" 27150", P1(""));
        // Ten steps down past the bottom load more; the line then runs from rank 41 to 90, still
        // 50 ranks.
        Assert.Contains("ranks 50 #41 \"Player 41\" 28500 .. #90", P1(Tap(Down, 10) + "frames 30\n"));
        // One step up brings back ranks 1 to 50 with the scroll at 0.00.
        Assert.Contains("ranks 50 #1 \"Player 1\" 34500 .. #50 \"Player 50\" 27150 scroll 0.00", P1(Tap(Up) + "frames 30\n"));
        Assert.Contains("sel VaultDefence", P1(Tap(Right) + A));
        int own = 0;
        NetworkServicesManager.Instance.RankingService.RequestOwnRank(0, r => own = (int)r.Rank);
        var line = P1(B + Tap(Right, 4) + A);
        // The my-score page starts at the multiple of 50 below the own rank: own 57 gives start 50
        // and ranks from 51; with 230 ranks in all the page holds at most 50, the last one 230 -
        // 200 = 30.
        int start = (own - 1) / 50 * 50;
        Assert.Contains($"ranks {Math.Min(50, 230 - start)} #{start + 1} ", line);
        // Rank r scores (231 - r) * 150: rank 1 gives 34500 and rank 230 gives 150.
        Assert.Contains($"own #{own} \"Empty\" {(231 - own) * 150}", line);
        Assert.StartsWith("P1 menu Main", P1(B + Tap(Right) + A));
    }

    [Theory]
    [InlineData("--offline", "No network connection. Check your connection and try again.")]
    [InlineData("--signed-out", "You are not signed in. Sign in to see the leaderboards.")]
    public void PopupsStayInTheMainMenuAndOkClosesThem(string option, string message)
    {
        Open(3, option);
        var output = InGame.Run("show");
        Assert.Contains("state Menu", output);
        // Under the popup the main menu stays with nothing selected.
        Assert.Contains("P1 menu Main sel - |", output);
        Assert.Contains($"P1 menu Popup sel Ok \"OK\" #000000 | \"Error\" \"{message}\"", output);
        var closed = InGame.Run(A + "show");
        Assert.DoesNotContain("P1 menu Popup", closed);
        Assert.Contains("P1 menu Main sel Scoreboards", closed);
        // After presses by the other wands, player 4 is still in the main menu and can step down
        // to Options.
        Assert.Contains("P4 menu Main sel Options", InGame.Run("wand 2 press A\nwand 3 press A\nwand 4 press A\nframes 2\nwand 4 stick 0 -1\nframes 2\nshow"));
    }

    /// <summary>
    /// Replaces the ranking service: answers each request at once from Own and All and logs it as
    /// "own", "send" with scores and data, or "list" with its offset; friend ranks come from the
    /// same global list.
    /// </summary>
    private sealed class Ranks : IRankingService
    {
        public readonly List<string> Log = new();
        public IRank Own;
        public IRank[] All;

        public void SendRank(int category, IRank rank, Action<bool> done) { Log.Add($"send {rank.Scores} {rank.Data}"); done(true); }
        public void RequestFriendRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> done) => RequestGlobalRanks(category, offset, count, done);
        /// <summary>
        /// Past the end Skip gives an empty list rather than null, and the total is the full count.
        /// </summary>
        public void RequestGlobalRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> done) { Log.Add($"list {offset}"); done(All.Skip((int)offset).Take((int)count), (uint)All.Length); }
        public void RequestOwnRank(int category, Action<IRank> done) { Log.Add("own"); done(Own); }
        public void Update(float deltaTime) { }
    }

    /// <summary>Starts with the ranking service replaced and a saved Survival high score of 5000 in 3 waves.</summary>
    static Ranks Use(IRank own, int count)
    {
        InGame.Start();
        var account = NetworkServicesManager.Instance.AccountService.Account;
        // Rank i scores 1000 - i and the own rank object takes its own place; rank 1 carries data
        // 0, rank 2 "x", the rest null.
        var ranks = new Ranks { Own = own, All = Enumerable.Range(1, count).Select(i => i == own?.Rank ? own : new DefaultRank(new DefaultAccount("P" + i), (uint)i, (uint)(1000 - i), i == 1 ? 0 : i == 2 ? "x" : null)).ToArray() };
        typeof(NetworkServicesManager).GetProperty("RankingService").SetValue(NetworkServicesManager.Instance, ranks);
        SaveTools.SetInt(PrefsKey.Stats_HiscoreSurvival, 5000);
        SaveTools.SetInt(PrefsKey.Stats_WavesSurvival, 3);
        // Three steps down and A open the leaderboards.
        InGame.Run("frames 600\n" + Tap(Down, 3) + A);
        return ranks;
    }

    [Fact]
    public void HighScoreIsSentFirstBadgesComeFromDataAndMyScorePagesAroundTheOwnRank()
    {
        var ranks = Use(new DefaultRank(new DefaultAccount("Empty"), 57, 30), 60);
        // Opening asks for the own rank, sends the saved score with data 2 and lists from offset
        // 0, in that order of first appearance; the log holds 12 entries in all.
        Assert.Equal(new[] { "own", "send 5000 2", "list 0" }, ranks.Log.Distinct());
        Assert.Equal(12, ranks.Log.Count);
        ranks.Log.Clear();
        var lines = UnityEngine.Object.FindObjectsOfType<LeaderboardsMenuHandler>().Single(h => h.GetComponentInParent<PlayerIdentifier>().PlayerIndex == TiltFive.PlayerIndex.One).GetComponentsInChildren<RankLineBase>();
        // Rank 1, data 0, shows Badge01 fully opaque; rank 2, data "x", shows no badge.
        Assert.Equal(("Badge01", 1f), (lines[0].Badge?.name, lines[0].BadgeColor.a));
        Assert.Equal(0f, lines[1].BadgeColor.a);
        // Rank 57 of 60: page 50 (57 - 1 rounded down to 50), own line 6 of 40 scrollable lines down.
        Assert.Contains("ranks 10 #51 \"P51\" 949 .. #60 \"P60\" 940 own #57 \"Empty\" 30 scroll 0.85", P1(Tap(Right, 5) + A));
        // Past the bottom of the last page nothing loads; past the top the previous pages do, down to 0.
        P1(Tap(Down, 10) + "frames 30\n" + Tap(Up, 10) + "frames 30\n" + Tap(Up, 10) + "frames 30\n" + Tap(Up, 10) + "frames 30\n");
        // Each earlier page is requested 40 below the last, from 50 to 10, then clamped at 0.
        Assert.Equal(new[] { "list 50", "list 10", "list 0" }, ranks.Log);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NullOrZeroOwnRankGivesPlaceholderAndNoList(bool zero)
    {
        var ranks = Use(zero ? new DefaultRank(new DefaultAccount("Empty"), 0, 100) : null, 60);
        // With no own rank, or rank 0, opening neither sends nor lists.
        Assert.Equal(new[] { "own" }, ranks.Log.Distinct());
        Assert.DoesNotContain(" ranks ", P1(""));
        var handler = UnityEngine.Object.FindObjectsOfType<LeaderboardsMenuHandler>()[0];
        var own = (IRank)typeof(LeaderboardsMenuHandler).GetField("ownRank", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler);
        // The handler falls back to rank 1 with score 0 for the account Empty.
        Assert.Equal((1u, 0u, "Empty"), (own.Rank, own.Scores, own.Account.Name));
    }

    /// <summary>
    /// Unset starts at 100 so plus 5 wraps to 0; 0 minus 5 wraps to 100; 50 plus 5 is 55; each
    /// result is saved as well.
    /// </summary>
    [Theory]
    [InlineData(null, 5, 0)]
    [InlineData(0, -5, 100)]
    [InlineData(50, 5, 55)]
    public void IncrementIntPrefWrapsAndStartsAtMax(int? saved, int delta, int expected)
    {
        InGame.Start();
        if (saved != null) SaveTools.SetInt(PrefsKey.Settings_MusicVolume, saved.Value);
        var increment = typeof(OptionsMenuHandler).GetMethod("IncrementIntPref", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(expected, increment.Invoke(new GameObject("Options").AddComponent<OptionsMenuHandler>(), new object[] { PrefsKey.Settings_MusicVolume, delta }));
        Assert.Equal(expected, SaveTools.GetInt(PrefsKey.Settings_MusicVolume, -1));
    }

    [Fact]
    public void TestOfflineRankingServiceGivesNullPastTheEnd()
    {
        var service = new TestOfflineRankingService(new DefaultAccount("Me"), 5, 10);
        var got = new List<string>();
        Action<IEnumerable<IRank>, uint> log = (r, total) => got.Add((r == null ? "null" : string.Join(",", r.Select(x => x.Scores))) + " of " + total);
        // Five ranks: offset 3 gives the last two, scores 20 and 10, while offsets 5 and 7 are
        // past the end and give null, friends as global.
        service.RequestGlobalRanks(0, 3, 50, log);
        service.RequestGlobalRanks(0, 5, 50, log);
        service.RequestFriendRanks(0, 7, 50, log);
        Assert.Equal(new[] { "20,10 of 5", "null of 5", "null of 5" }, got);
    }

    [Fact]
    public void RanksAndAccountsAreEqualByValueIgnoringData()
    {
        // Accounts match by name; ranks by account, rank and score, with data ignored.
        Assert.True(new DefaultAccount("Ann").Equals(new DefaultAccount("Ann")));
        Assert.False(new DefaultAccount("Ann").Equals(new DefaultAccount("Bob")));
        var ann = new DefaultAccount("Ann");
        var rank = new DefaultRank(ann, 3, 30, 1);
        Assert.True(rank.Equals(new DefaultRank(ann, 3, 30, "other")));
        Assert.False(rank.Equals(new DefaultRank(ann, 4, 30)));
        Assert.False(rank.Equals(new DefaultRank(ann, 3, 31)));
        Assert.False(rank.Equals(new DefaultRank(new DefaultAccount("Bob"), 3, 30)));
    }

    [Theory]
    [InlineData(PopupType.ErrorConnection, LocalizationKey.ERROR_MSG_CONNECTION)]
    [InlineData(PopupType.ErrorAccount, LocalizationKey.ERROR_MSG_ACCOUNT)]
    [InlineData(PopupType.None, LocalizationKey.ERROR_HEADER)]
    public void PopupHeaderAndMessageFollowTheType(PopupType type, LocalizationKey message)
    {
        // Current is static, so the test sets it back to None after.
        PopupTools.Current = type;
        Assert.Equal((LocalizationKey.ERROR_HEADER, message), (PopupTools.CurrentHeader, PopupTools.CurrentMessage));
        PopupTools.Current = PopupType.None;
    }
}

/*
 * Drives the whole game through InGame: tests that need it start the game with InGame.Start and
 * command-line style options, then feed Run a script of input lines (wand trigger and stick, axes,
 * presses, frame counts) and read back the text each show command prints, picking lines by their
 * prefix with Line. They cover the per-player announcer queue, localized menus and texts, hotkey
 * sprites, date-based seasonal content, and text wrapper components set up from JSON through
 * FromJsonOverwrite. The InGame state is shared, so the class sits in the InGame collection, whose
 * tests xUnit runs one at a time, and a test restarts the game before it reads that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TiltFive;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Announcer, localization and texts, button bindings, seasonal content.</summary>
[Collection("InGame")]
public class AnnouncerLocalizationBindingsAndSeasonalTests
{
    /// <summary>
    /// Click holds wand 1's trigger for 2 frames, then waits 30 so the press is handled; Down
    /// pushes the stick fully down (y = -1) for 2 frames, then centres it for 5.
    /// </summary>
    private const string Click = "wand 1 trigger 1\nframes 2\nwand 1 trigger 0\nframes 30\n";
    private const string Down = "wand 1 stick 0 -1\nframes 2\nwand 1 stick 0 0\nframes 5\n";
    /// <summary>Play, Survival, and the hero walks to the pistol: the round starts.</summary>
    private const string Survival = "frames 600\n" + Click + Click + "frames 60\naxis MoveVertical1 1\nframes 40\n";

    /// <summary>
    /// First throws when no line starts with the prefix, so a missing line fails the test.
    /// </summary>
    private static string Line(string output, string start) => output.Split('\n').First(l => l.StartsWith(start));

    [Fact]
    public void AnnouncerInATwoPlayerRound()
    {
        InGame.Start("--seed", "1");
        // After the 600-frame wait, two Downs and a Click pick the menu's third entry instead of
        // Survival; the axes then move players 1 and 2 so that both join the round.
        var o = InGame.Run("frames 600\n" + Click + Down + Down + Click + Click + "frames 60\naxis MoveHorizontal1 0.45\n" +
                           "axis MoveVertical1 0.89\naxis MoveHorizontal2 1\naxis MoveVertical2 0.3\nframes 30\nshow");
        // Only the two moving players get "Let's rock!" after "New wave!"; players 3 and 4 get the
        // wave line alone.
        Assert.Equal("announce P1 \"New wave!\" shown | P1 \"Let's rock!\" shown | P2 \"New wave!\" shown | P2 \"Let's rock!\" shown | " +
                     "P3 \"New wave!\" shown | P4 \"New wave!\" shown", Line(o, "announce"));
        Assert.Contains("announcer_new_wave", Line(o, "sounds"));
        o = InGame.Run("press Pause\nframes 60\nshow");
        // Six occurrences of "hidden" split the line into 7 pieces, so all six announcements are
        // hidden while paused.
        Assert.Equal(6, Line(o, "announce").Split("hidden").Length - 1);
        // Click takes the pause menu's selected Resume; by then each player's first "New wave!" is
        // gone, though P3's and P4's single item remains.
        o = InGame.Run(Click + "show");
        Assert.Equal("announce P1 \"Let's rock!\" shown | P2 \"Let's rock!\" shown | P3 \"New wave!\" shown | P4 \"New wave!\" shown", Line(o, "announce"));
        // After 90 more frames no announcement is left.
        Assert.Equal("announce -", Line(InGame.Run("frames 90\nshow"), "announce"));
    }

    [Fact]
    public void UkrainianSystemShowsTheRussianStrings()
    {
        InGame.Start("--seed", "1", "--language", "Ukrainian", "--offline");
        var o = InGame.Run(Survival + "show");
        // The Ukrainian system language selects the Russian strings.
        Assert.Equal("announce P1 \"Новая волна!\" shown | P1 \"Зажжём!\" shown | P2 \"Новая волна!\" shown | P3 \"Новая волна!\" shown | P4 \"Новая волна!\" shown",
                     Line(o, "announce"));
        o = InGame.Run("press Pause\nframes 5\nshow");
        Assert.StartsWith("P1 menu Pause sel Resume \"Продолжить\" #000000 | \"Пауза\" \"Заново\" \"Главное меню\"", Line(o, "P1 menu"));
        // From Resume, two Downs reach "Главное меню" (main menu), the third pause item, and Click
        // opens the main menu.
        o = InGame.Run(Down + Down + Click + "show");
        // "Exit" has no translation here and stays in English.
        Assert.Equal("P1 menu Main sel Play \"Играть\" #000000 | \"Настройки\" \"Статистика\" \"Таблица лидеров\" \"Авторы\" \"Exit\"", Line(o, "P1 menu"));
        // Three Downs from Play reach the leaderboard; with --offline, opening it gives the
        // no-network error popup.
        o = InGame.Run(Down + Down + Down + Click + "show");
        Assert.Contains("menu Popup sel Ok \"ОК\" #000000 | \"Ошибка\" \"Нет подключения к сети.", o);
    }

    [Fact]
    public void HotkeySpritesPerBindingAndPlayer()
    {
        InGame.Start("--seed", "1");
        var o = InGame.Run("frames 600\n" + Click + Click + "show");
        Assert.Equal("P1 hud Move=WandStick Shoot=WandTrigger Reload=WandButtonA Melee=WandButtonB Perks=WandButtonX Pause=WandButtonT5", Line(o, "P1 hud"));
        o = InGame.Run("press Pause\nframes 5\nshow");
        // Each of the four players' pause menus ends with the two hint sprites.
        for (int p = 1; p <= 4; p++)
            Assert.EndsWith("\"Main menu\" [WandTrigger] [WandButtonB]", Line(o, $"P{p} menu Pause"));

        // Hints without a sprite hide, and show again when the menu gives its player's sprites.
        foreach (var hotkey in UnityEngine.Object.FindObjectsOfType<HotkeyComponent>()) hotkey.SetPlayerIndex(-1);
        // With player index -1 the hints find no sprite, so P1's pause menu ends at its last item.
        Assert.EndsWith("\"Main menu\"", Line(InGame.Run("show"), "P1 menu Pause"));
        MenuManager.Instance.Show(PlayerIndex.One, MenuType.Pause);
        Assert.EndsWith("\"Main menu\" [WandTrigger] [WandButtonB]", Line(InGame.Run("frames 1\nshow"), "P1 menu Pause"));
    }

    [Fact]
    public void SeasonalContentFollowsTheLocalDate()
    {
        InGame.Start();
        var now = DateTime.Now;
        var content = AdditionalContentManager.Instance;
        // Halloween spans October 25 to 31.
        Assert.Equal(now.Month == 10 && now.Day >= 25, content.HasAccess(AdditionalContentType.Halloween));
        // && binds tighter than ||, so Christmas spans December 20 to January 7.
        Assert.Equal(now.Month == 12 && now.Day >= 20 || now.Month == 1 && now.Day <= 7, content.HasAccess(AdditionalContentType.Christmas));
    }

    /// <summary>Five items at once: the first plays, four wait but only three are kept (the second of them dropped); each cuts the one before short.</summary>
    [Fact]
    public void AnnouncerPlaysTwoSlotsAndKeepsThreeWaiting()
    {
        InGame.Start();
        InGame.Run("frames 600");
        AnnouncerManager.Instance.Resume();
        foreach (var text in new[] { "a", "b", "c", "d", "e" }) AnnouncerManager.Instance.Add(text, PlayerIndex.One);
        // Forty samples 5 frames apart cover 200 frames.
        var seen = Enumerable.Range(0, 40).Select(_ => Line(InGame.Run("frames 5\nshow"), "announce")).ToList();
        int Count(string text) => seen.Count(l => l.Contains($"\"{text}\""));
        Assert.All(new[] { "a", "b", "d" }, t => Assert.InRange(Count(t), 1, 7));
        Assert.Equal(0, Count("c"));
        // "e" is seen in 22 to 25 samples, that is 110 to 125 frames, longer than the others,
        // which are cut short.
        Assert.InRange(Count("e"), 22, 25);
        // This sample has "d" and "e" on P1 at once, one in each of the two slots.
        Assert.Contains("announce P1 \"d\" hidden | P1 \"e\" hidden", seen);
        // Items added for PlayerIndex.One appear on no one else.
        Assert.DoesNotContain(seen, l => l.Contains("P2"));
        Assert.Equal("announce -", seen[^1]);
    }

    [Fact]
    public void AnnouncerWaitsWhilePausedAndResetClearsTheQueue()
    {
        InGame.Start();
        InGame.Run("frames 600");
        var announcer = AnnouncerManager.Instance;
        announcer.Add("x");
        // Before Resume the queue waits: nothing appears in 30 frames.
        Assert.Equal("announce -", Line(InGame.Run("frames 30\nshow"), "announce"));
        announcer.Resume();
        // One frame after Resume the item exists for every player, still hidden.
        Assert.Equal("announce P1 \"x\" hidden | P2 \"x\" hidden | P3 \"x\" hidden | P4 \"x\" hidden", Line(InGame.Run("frames 1\nshow"), "announce"));
        announcer.Add("y", PlayerIndex.Two);
        announcer.Add("z", PlayerIndex.Two);
        // Reset drops "y" and "z" before either appears, and neither shows up in the next 160
        // frames.
        announcer.Reset();
        Assert.Equal("announce -", Line(InGame.Run("frames 40\nshow"), "announce"));
        Assert.Equal("announce -", Line(InGame.Run("frames 120\nshow"), "announce"));
    }

    [Fact]
    public void AnnouncementInfoLocalizesItsIdAndPicksAnyClip()
    {
        InGame.Start("--language", "Russian");
        var clips = new[] { HostPlayer.Asset<AudioClip>("c0"), HostPlayer.Asset<AudioClip>("c1") };
        var byId = new AnnouncementInfo(true, "ANNOUNCER_NEW_WAVE", clips);
        Assert.Equal("Новая волна!", byId.Text);
        // Fifty reads should give both clips; Distinct sorted by name must match the c0, c1 order
        // of the array.
        Assert.Equal(clips, Enumerable.Range(0, 50).Select(_ => byId.AudioClip).Distinct().OrderBy(c => c.name));
        // With false the id is kept as text, and null clips give a null AudioClip.
        var plain = new AnnouncementInfo(false, "ANNOUNCER_NEW_WAVE", null);
        Assert.Equal("ANNOUNCER_NEW_WAVE", plain.Text);
        Assert.Null(plain.AudioClip);
        // An empty clip array also gives null.
        Assert.Null(new AnnouncementInfo(false, "", new AudioClip[0]).AudioClip);
    }

    [Fact]
    public void LocaleWithoutAStringGivesItEmpty()
    {
        InGame.Start();
        var receiver = new DefaultLocalizationReceiver();
        var english = receiver.Get("en");
        var missing = receiver.Get("xx");
        Assert.Equal("Play", english["MENU_PLAY"]);
        // An unknown locale still has every key, each mapped to the empty string.
        Assert.Equal(english.Keys, missing.Keys);
        Assert.All(missing.Values, v => Assert.Equal("", v));
    }

    [Fact]
    public void BindingNamesParseAndAnUnknownOneIsUnused()
    {
        var settings = new ButtonBindingsSettings();
        // The JSON uses unquoted keys and single quotes; "Fire" is no binding name, and "Shoot"
        // appears twice.
        JsonUtility.FromJsonOverwrite("{bindings:[{bindingName:'Fire',sprite:'f'},{bindingName:'Shoot',sprite:'s1'},{bindingName:'Shoot',sprite:'s2'}]}", settings);
        // An unknown name parses to Unused.
        Assert.Equal(ButtonBindingsType.Unused, settings.Get("Fire").BindingsType);
        Assert.Equal("f", settings.Get(ButtonBindingsType.Unused).Sprite.name);
        // With two Shoot entries, Get returns the first, s1.
        Assert.Equal("s1", settings.Get(ButtonBindingsType.Shoot).Sprite.name);
        // No entry names Aim, so lookups by type and by name give null.
        Assert.Null(settings.Get(ButtonBindingsType.Aim));
        Assert.Null(settings.Get("Aim"));
    }

    /// <summary>
    /// Restarts the game, makes an object with a TextMeshProUGUI next to T, and overwrites T's
    /// serialized fields from the JSON.
    /// </summary>
    private static T Wrapper<T>(string json) where T : Component
    {
        InGame.Start();
        var wrapper = new GameObject("Value", typeof(TextMeshProUGUI), typeof(T)).GetComponent<T>();
        JsonUtility.FromJsonOverwrite(json, wrapper);
        return wrapper;
    }

    [Theory]
    [InlineData(true, "1,234,567")]
    [InlineData(false, "1234567")]
    public void IntWrapperGroupsOnlyWhenAsked(bool grouped, string expected)
    {
        // bool.ToString gives "True", so it is lowered to the JSON literal true or false.
        var wrapper = Wrapper<IntTextWrapperComponent>($"{{useNumberGroupSeparator:{grouped.ToString().ToLower()}}}");
        wrapper.Value = 1234567;
        Assert.Equal(expected, wrapper.Text.text);
    }

    /// <summary>
    /// 90061 seconds is 1 day, 1 hour, 1 minute and 1 second; without days the hours reach 25; 3725
    /// seconds without days or hours is 62 minutes and 5 seconds.
    /// </summary>
    [Theory]
    [InlineData("{}", 90061, "01:01:01:01")]
    [InlineData("{days:false}", 90061, "25:01:01")]
    [InlineData("{days:false,hours:false}", 3725, "62:05")]
    public void TimeWrapperWrapsOnlyBelowTheFirstField(string fields, int seconds, string expected)
    {
        var wrapper = Wrapper<TimeTextWrapperComponent>(fields);
        wrapper.Value = seconds;
        Assert.Equal(expected, wrapper.Text.text);
    }

    [Fact]
    public void BoolAndFloatWrappersShowTheirValues()
    {
        // The ids resolve through the default English strings to On and Off.
        var flag = Wrapper<BoolTextWrapperComponent>("{trueTextId:'MENU_ON',falseTextId:'MENU_OFF'}");
        flag.Value = true;
        Assert.Equal("On", flag.Text.text);
        flag.Value = false;
        Assert.Equal("Off", flag.Text.text);
        var number = Wrapper<FloatTextWrapperComponent>("{}");
        number.Value = 1.5f;
        Assert.Equal("1.5", number.Text.text);
    }
}

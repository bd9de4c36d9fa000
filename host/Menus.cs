/*
 * Builds the menu templates, one UI object per MenuType, each with its handler component, labelled
 * controls, navigation and persistent listeners. Build makes one Menus instance and calls one
 * builder per entry. Each builder opens with Begin, which sets the shared root and handler fields,
 * adds its children, and closes with End, which wires the activation events. Every Begin replaces
 * root and handler, so all of a menu's controls must be made between its own Begin and End. Kit's
 * Json and Set fill the handlers' fields and the controls' settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static GameHost.Kit;
using static PrefsKey;

namespace GameHost;

/// <summary>The menu prefabs, one per MenuType: buttons wired to their handler, events, navigation, labels, values.</summary>
internal sealed class Menus
{
    private const string SoundJson = "{soundConfig:'ScriptableObjects/SelectableSoundConfig'}";

    /// <summary>
    /// root and handler are the menu being built and are replaced by each Begin. templates is the
    /// common parent, and audio receives each button's click sound.
    /// </summary>
    private GameObject root, templates;
    private MenuHandler handler;
    private AudioManager audio;

    /// <summary>Builds every menu template under the (inactive) parent.</summary>
    public static Dictionary<MenuType, MenuComponent> Build(GameObject templates, AudioManager audio)
    {
        var menus = new Menus { templates = templates, audio = audio };
        // The collection initializer runs the builders in the order written, so each one finishes
        // before the next Begin replaces root and handler. Hotkeys is applied to the Pause menu
        // only after its List call has returned.
        return new Dictionary<MenuType, MenuComponent>
        {
            [MenuType.Main] = menus.List(MenuType.Main, typeof(MainMenuHandler), null, false, ("MENU_PLAY", "OnPlay"), ("MENU_OPTIONS", "OnOptions"),
                ("MENU_STATISTICS", "OnStatistics"), ("MENU_SCOREBOARDS", "OnLeaderBoards"), ("MENU_CREDITS", "OnCredits"), ("Exit", "OnExit")),
            [MenuType.ModeSelect] = menus.List(MenuType.ModeSelect, typeof(ModeSelectMenuHandler), null, true,
                ("MENU_SURVIVAL", "OnModeSurvival"), ("MENU_VAULT_DEFENCE", "OnModeTd"), ("MENU_COOP", "OnModeCoop"), ("MENU_BACK", "OnBack")),
            [MenuType.Tilt5CoopLobby] = menus.List(MenuType.Tilt5CoopLobby, typeof(Tilt5CoopLobbyMenuHandler), null, true,
                ("2 players", "OnSelectTwoPlayers"), ("3 players", "OnSelectThreePlayers"), ("4 players", "OnSelectFourPlayers"), ("MENU_BACK", "OnBack")),
            [MenuType.Options] = menus.Options(),
            [MenuType.Statistics] = menus.Statistics(),
            [MenuType.Leaderboards] = menus.Leaderboards(),
            [MenuType.TILT5Credits] = menus.Credits(MenuType.TILT5Credits, typeof(Tilt5CreditsMenuHandler), "TILT5", ("CREDITS_NEXT", "OnNext")),
            [MenuType.BSCredits] = menus.Credits(MenuType.BSCredits, typeof(BSCreditsMenuHandler), "BS", ("CREDITS_PREVIOUS", "OnPrev")),
            [MenuType.Pause] = Hotkeys(menus.List(MenuType.Pause, typeof(PauseMenuHandler), "GAME_PAUSE", false,
                ("GAME_RESUME", "OnResume"), ("GAME_RESTART", "OnRestart"), ("GAME_MAIN_MENU", "OnMainMenu"))),
            [MenuType.Result] = menus.Result(),
            [MenuType.Perks] = menus.Perks(),
            [MenuType.Popup] = menus.Popup(),
            [MenuType.Tilt5PlayerMonitor] = menus.PlayerMonitor(),
        };
    }

    private void Begin(MenuType type, Type handlerType)
    {
        root = UI(type.ToString(), templates);
        handler = (MenuHandler)root.AddComponent(handlerType);
    }

    /// <summary>Wires the activation events; activation also enables the selection sounds (they disable themselves in Awake).</summary>
    private MenuComponent End()
    {
        var menu = root.GetComponent<MenuComponent>();
        var activated = Event(menu, "onMenuActivated");
        // GetMethod with an empty parameter list finds public methods without parameters. The
        // first of OnMenuActivated and OnActivated that the handler has gets the onMenuActivated
        // call; with neither, nothing is wired.
        var activation = new[] { "OnMenuActivated", "OnActivated" }.FirstOrDefault(m => handler.GetType().GetMethod(m, Type.EmptyTypes) != null);
        if (activation != null) Listen(activated, handler, activation);
        if (handler.GetType().GetMethod("OnMenuDeactivated", Type.EmptyTypes) != null) Listen(Event(menu, "onMenuDeactivated"), handler, "OnMenuDeactivated");
        // true is stored as the argument to each sound component's enabled setter, so every
        // activation re-enables the sounds of all controls, including those on inactive children
        // since GetComponentsInChildren is given true.
        foreach (var sound in root.GetComponentsInChildren<SelectableSoundComponent>(true)) Listen(activated, sound, "set_enabled", true);
        return menu;
    }

    /// <summary>A selectable control with its sounds, colour changer and label.</summary>
    private T Control<T>(GameObject parent, string name, string label, Navigation.Mode mode) where T : Selectable
    {
        var go = UI(name, parent, typeof(T), typeof(SelectableSoundComponent), typeof(SelectedTextColorChanger));
        Json(go.GetComponent<SelectableSoundComponent>(), SoundJson);
        var control = go.GetComponent<T>();
        // The new Navigation carries only the mode. Explicit controls get their targets later from
        // Explicit.
        control.navigation = new Navigation { mode = mode };
        if (label != null) Text(go, "Label", label);
        return control;
    }

    private Button Button(GameObject parent, string label, string method, object argument = null, Navigation.Mode mode = Navigation.Mode.Vertical)
    {
        var button = Control<Button>(parent, Name(label), label, mode);
        // The click-sound listener is added before the handler's. A null method leaves a button
        // that only plays the sound, and argument, such as a perk index, is stored with the
        // handler call.
        Listen(button.onClick, audio, "PlaySound", HostPlayer.Asset<AudioClip>("ui_click"));
        if (method != null) Listen(button.onClick, handler, method, argument);
        return button;
    }

    /// <summary>An object name from a label: "MENU_BACK" gives "Back", "MENU_CREDITS" "Credits", "2 players" "2Players".</summary>
    private static string Name(string label)
    {
        // Words are split at underscores and spaces, and the prefixes MENU, GAME, RESULT and
        // CREDITS are dropped; if none remain, the text after the last underscore is used.
        // "RESULT_TOTAL_SCORE" gives "TotalScore", while "STATISTICS_BEST_TIME" keeps its first
        // word and gives "StatisticsBestTime". Every word needs a first character, so a label with
        // two separators in a row, or one at either end, makes w[0] throw.
        var words = label.Split('_', ' ').Where(w => w is not ("MENU" or "GAME" or "RESULT" or "CREDITS")).DefaultIfEmpty(label[(label.LastIndexOf('_') + 1)..]);
        return string.Concat(words.Select(w => char.ToUpper(w[0]) + w[1..].ToLower()));
    }

    /// <summary>Makes the control respond to one stick axis through ChildNavigation, calling the handler's float method.</summary>
    private void Axis(Selectable control, string axis, float scale, string method)
    {
        // The scale is formatted with the invariant culture so the JSON always has a decimal
        // point: 0.2 stays "0.2" rather than becoming "0,2" under a comma locale.
        var navigation = Json(control.gameObject.AddComponent<ChildNavigation>(), $"{{axisName:'{axis}',valueScale:{scale.ToString(System.Globalization.CultureInfo.InvariantCulture)}}}");
        Listen(Event(navigation, "onAxis"), handler, method);
    }

    private static void Explicit(Selectable control, Selectable up, Selectable down, Selectable left, Selectable right) =>
        control.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = up, selectOnDown = down, selectOnLeft = left, selectOnRight = right };

    /// <summary>Buttons under an optional header; an animated menu becomes interactable at its OnAnimationFinished event.</summary>
    private MenuComponent List(MenuType type, Type handlerType, string header, bool animated, params (string label, string method)[] buttons)
    {
        Begin(type, handlerType);
        if (header != null) Text(root, "Header", header);
        var list = UI("Buttons", root);
        foreach (var (label, method) in buttons) Button(list, label, method);
        // Only menus built with animated true get this Animator: a 0.5 s Open state whose single
        // event, OnAnimationFinished, fires at its end.
        if (animated) HostPlayer.SetAnimatorTable(root.AddComponent<Animator>(), new HostPlayer.AnimatorTable("Open").State("Open", 0.5f, events: (0.5f, "OnAnimationFinished")));
        return End();
    }

    private MenuComponent Options()
    {
        Begin(MenuType.Options, typeof(OptionsMenuHandler));
        Text(root, "Header", "MENU_OPTIONS");
        var list = UI("Rows", root);
        var rows = new List<Selectable>();
        foreach (var (label, key, method) in new[] { ("MENU_MUSIC_VOLUME", Settings_MusicVolume, "OnMusicAxis"),
                     ("MENU_SFX_VOLUME", Settings_SoundsVolume, "OnSoundAxis"), ("MENU_BRIGHTNESS", Settings_Brightness, "OnBrightnessAxis") })
        {
            // Each row is a bare Selectable with a label, a Horizontal-axis ChildNavigation at
            // scale 1 that calls the row's handler method, and a value text bound to its saved
            // setting with default 100.
            var row = Control<Selectable>(list, Name(label), label, Navigation.Mode.Explicit);
            Axis(row, "Horizontal", 1, method);
            PrefsValue<IntTextWrapperComponent>(row.gameObject, key, 100, "intText");
            rows.Add(row);
        }
        var chat = Button(list, "MENU_CHAT_COMMANDS", "OnChat");
        // The chat button shows its saved setting through a bool text that defaults to 0 and uses
        // the MENU_ON and MENU_OFF ids.
        Json(PrefsValue<BoolTextWrapperComponent>(chat.gameObject, Settings_Chat, 0, "boolText"), "{trueTextId:'MENU_ON',falseTextId:'MENU_OFF'}");
        Button(list, "MENU_STREAMING_SERVICE", "OnTwitch");
        Button(list, "MENU_BACK", "OnBack");
        // Rows are chained up and down: the first row has no up target and the last row leads down
        // to the chat button. Left and right point back at the row itself, so sideways input keeps
        // the selection in place while the row's ChildNavigation is bound to the Horizontal axis.
        for (int i = 0; i < rows.Count; i++) Explicit(rows[i], i > 0 ? rows[i - 1] : null, i < rows.Count - 1 ? rows[i + 1] : chat, rows[i], rows[i]);
        return End();
    }

    /// <summary>A value text showing a saved option or statistic.</summary>
    private static T PrefsValue<T>(GameObject parent, PrefsKey key, int defaultValue, string wrapperField) where T : Component
    {
        var wrapper = Value<T>(parent, "Value");
        // The PrefsKey is written by name into the JSON, so key Stats_Revives becomes
        // key:'Stats_Revives'. Set then stores the wrapper in the PrefsValueComponent field named
        // by wrapperField, "intText" or "boolText" in the callers here.
        var prefs = Json(wrapper.gameObject.AddComponent<PrefsValueComponent>(), $"{{key:'{key}',defaultValue:{defaultValue}}}");
        Set(prefs, wrapperField, wrapper);
        return wrapper;
    }

    private MenuComponent Statistics()
    {
        Begin(MenuType.Statistics, typeof(StatisticsMenuHandler));
        Text(root, "Header", "STATISTICS_HEADER");
        // Sixteen statistic rows go into the scroll content, each a label plus a value text read
        // from its PrefsKey with default 0.
        var content = Scroll(new Vector2(600, 400));
        foreach (var (label, key) in new[] { ("STATISTICS_SURVIVAL", Stats_HiscoreSurvival), ("STATISTICS_TURRET_DEFENCE", Stats_HiscoreTd),
                     ("STATISTICS_COOP", Stats_HiscoreCoop), ("Waves Survival", Stats_WavesSurvival), ("Waves Td", Stats_WavesTd),
                     ("Waves Coop", Stats_WavesCoop), ("STATISTICS_MAX_LEVEL", Stats_MaxLevel), ("STATISTICS_BEST_TIME", Stats_BestTime),
                     ("STATISTICS_TOTAL_TIME", Stats_TotalTime), ("STATISTICS_TRAVELLED", Stats_Travelled),
                     ("STATISTICS_ZOMBIE_KILLS", Stats_ZombieKills), ("STATISTICS_HEALTH_BOXES", Stats_HealthBoxes),
                     ("STATISTICS_PERKS_USAGE", Stats_PerksUsage), ("STATISTICS_TURRET_SPAWNS", Stats_TurretSpawns),
                     ("STATISTICS_REVIVES", Stats_Revives), ("STATISTICS_STAT_VIEWS", Stats_StatViews) })
        {
            var row = UI(Name(label), content);
            Text(row, "Label", label);
            // The two time statistics use a time text with days hidden; every other row shows an
            // integer with group separators.
            if (key == Stats_BestTime || key == Stats_TotalTime) Json(PrefsValue<TimeTextWrapperComponent>(row, key, 0, "intText"), "{days:false}");
            else Json(PrefsValue<IntTextWrapperComponent>(row, key, 0, "intText"), "{useNumberGroupSeparator:true}");
        }
        var back = Button(root, "MENU_BACK", "OnBack");
        // Back is the only selectable in this menu. Its vertical input, scaled by 0.2, goes to
        // OnAxis, and its up and down targets are Back itself, so the stick never moves the
        // selection off it.
        Axis(back, "Vertical", 0.2f, "OnAxis");
        Explicit(back, back, back, null, null);
        return End();
    }

    /// <summary>A ScrollRect with its viewport and content; returns the content.</summary>
    private GameObject Scroll(Vector2 viewportSize)
    {
        var scroll = UI("Scroll", root, typeof(ScrollRect)).GetComponent<ScrollRect>();
        var viewport = UI("Viewport", scroll.gameObject);
        ((RectTransform)viewport.transform).sizeDelta = viewportSize;
        var content = UI("Content", viewport);
        scroll.viewport = (RectTransform)viewport.transform;
        scroll.content = (RectTransform)content.transform;
        return content;
    }

    /// <summary>Mode and filter buttons in a row (the stick's up/down scrolls the list), Back, the list, the loading sign.</summary>
    private MenuComponent Leaderboards()
    {
        Begin(MenuType.Leaderboards, typeof(LeaderboardsMenuHandler));
        Text(root, "Header", "MENU_SCOREBOARDS");
        var row = UI("Buttons", root);
        var buttons = new List<Selectable>();
        foreach (var (label, method) in new[] { ("MENU_SURVIVAL", "OnSurvival"), ("MENU_VAULT_DEFENCE", "OnTd"), ("MENU_COOP", "OnCoop"),
                     ("MENU_OVERALL", "OnOverall"), ("MENU_MY_FRIENDS", "OnFriends"), ("MENU_MY_SCORE", "OnMyScore") })
            buttons.Add(Button(row, label, method, null, Navigation.Mode.Explicit));
        buttons.Add(Button(row, "MENU_BACK", "OnBack", null, Navigation.Mode.Explicit));
        for (int i = 0; i < buttons.Count; i++)
        {
            // The seven buttons form a horizontal chain whose left and right ends have no target.
            // Up and down stay on the same button, and each button's ChildNavigation passes
            // vertical input at scale 0.1 to OnAxis.
            Explicit(buttons[i], buttons[i], buttons[i], i > 0 ? buttons[i - 1] : null, i < buttons.Count - 1 ? buttons[i + 1] : null);
            Axis(buttons[i], "Vertical", 0.1f, "OnAxis");
        }
        Scroll(new Vector2(600, 400));
        // The loading sign is created inactive and stored in the handler's loading field.
        Set(handler, "loading", Inactive(Text(root, "Loading", "MENU_LOADING").gameObject));
        // Both rank-line prefabs are built with no parent, so they sit at the scene root rather
        // than under templates.
        Set(handler, "evenRankLinePrefab", RankLine("RankLineEven"));
        Set(handler, "oddRankLinePrefab", RankLine("RankLineOdd"));
        // Only rankRequestLength and badges are named, so the fields just filled by Set keep their
        // values.
        Json(handler, "{rankRequestLength:50,badges:'Settings/BadgeIconSettings'}");
        return End();
    }

    private static RankLine RankLine(string name)
    {
        var line = UI(name, null, typeof(RankLine));
        ((RectTransform)line.transform).sizeDelta = new Vector2(600, 40);
        var rankLine = line.GetComponent<RankLine>();
        // Each RankLine field gets its own child: rank as an integer text, userName as plain text,
        // scores as a grouped integer text, and badge as an Image.
        Set(rankLine, "rank", Value<IntTextWrapperComponent>(line, "Rank"));
        Set(rankLine, "userName", Text(line, "Name"));
        Set(rankLine, "scores", Json(Value<IntTextWrapperComponent>(line, "Scores"), "{useNumberGroupSeparator:true}"));
        Set(rankLine, "badge", UI("Badge", line, typeof(Image)).GetComponent<Image>());
        return rankLine;
    }

    private MenuComponent Credits(MenuType type, Type handlerType, string page, (string label, string method) other)
    {
        Begin(type, handlerType);
        Text(root, "Header", "CREDITS_HEADER");
        // Page "BS" and part "POSITIONS" give a text named "Positions" showing
        // "CREDITS_BS_POSITIONS", which is localized only if that name is a LocalizationKey.
        foreach (var part in new[] { "CAPTION", "PERSONAS", "POSITIONS" }) Text(root, Name(part), $"CREDITS_{page}_{part}");
        var list = UI("Buttons", root);
        Button(list, other.label, other.method);
        Button(list, "MENU_BACK", "OnBack");
        return End();
    }

    private MenuComponent Result()
    {
        Begin(MenuType.Result, typeof(ResultMenuHandler));
        // Dotted paths reach into the handler's nested values and create them when null.
        // "background.header" stores the Background transform as the header of the handler's
        // background value.
        Set(handler, "background.header", UI("Background", root).transform);
        Set(handler, "header.header", Text(root, "Header", "RESULT_HEADER").transform);
        // Every line gets a header and a grouped value2. For value1, time gets a time text with
        // days and hours hidden, score gets none, and the rest get integer texts.
        foreach (var (field, label) in new[] { ("waves", "RESULT_WAVES"), ("level", "RESULT_LEVEL"), ("votes", "RESULT_VOTES"), ("time", "RESULT_TIME"),
                     ("accuracy", "RESULT_ACCURACY"), ("damage", "RESULT_DAMAGE_SCORE"), ("score", "RESULT_TOTAL_SCORE") })
        {
            var line = UI(Name(label), root);
            Set(handler, field + ".header", Text(line, "Header", label).transform);
            if (field == "time") Set(handler, "time.value1", Json(Value<TimeTextWrapperComponent>(line, "Value1"), "{days:false,hours:false}"));
            else if (field != "score") Set(handler, field + ".value1", Value<IntTextWrapperComponent>(line, "Value1"));
            Set(handler, field + ".value2", Json(Value<IntTextWrapperComponent>(line, "Value2"), "{useNumberGroupSeparator:true}"));
        }
        foreach (var (field, label) in new[] { ("highScore", "RESULT_NEW_HIGHSCORE"), ("badgeIcon", "") })
        {
            // The high-score and badge lines each have a CanvasGroup on the line and on its
            // Selector child. The badge Selector also carries a BadgeIcon with its settings and an
            // Image; the badge header is empty because its label is "".
            var line = UI(field == "highScore" ? "HighScore" : "Badge", root, typeof(CanvasGroup));
            var selector = UI("Selector", line, typeof(CanvasGroup));
            if (field == "badgeIcon") Json(selector.AddComponent<BadgeIcon>(), "{settings:'Settings/BadgeIconSettings'}").gameObject.AddComponent<Image>();
            Set(handler, field + ".highSelector", selector.transform);
            Set(handler, field + ".header", Text(line, "Header", label).transform);
            Set(handler, field + ".value2", Json(Value<IntTextWrapperComponent>(line, "Value2"), "{useNumberGroupSeparator:true}"));
        }
        // Each clip field is filled from a nested object giving a clip name and a length: 0.1 for
        // the score animation and 4 for the three end clips.
        Json(handler, "{scoreAnimationAudioClip:{name:'result_score',length:0.1},levelFinishedAudioClip:{name:'result_finished',length:4}," +
                      "levelFinishedBadgeAudioClip:{name:'result_badge',length:4},levelFailedAudioClip:{name:'result_failed',length:4}}");
        var list = UI("Buttons", root);
        Button(list, "RESULT_RESTART", "OnRestart");
        Button(list, "RESULT_MAIN_MENU", "OnMainMenu");
        return End();
    }

    private MenuComponent Perks()
    {
        Begin(MenuType.Perks, typeof(PerksMenuHandler));
        // The root's Animator gets a single 0.5 s state, Animation, with no events.
        HostPlayer.SetAnimatorTable(root.GetComponent<Animator>(), new HostPlayer.AnimatorTable("Animation").State("Animation", 0.5f));
        Text(root, "Header", "HUD_PERKS");
        var list = UI("Buttons", root);
        for (int i = 0; i < 4; i++)
        {
            // Each perk button passes its index, 0 to 3, to OnPerkSelected. Name turns "Perk 3"
            // into "Perk3".
            var perk = Button(list, $"Perk {i + 1}", "OnPerkSelected", i).gameObject;
            // Through Set, each "perkVisualization[i]." path grows the handler's array to at least
            // i + 1 entries and creates the entry if it is missing; i = 2 makes sure there are
            // three.
            var field = $"perkVisualization[{i}].";
            Set(handler, field + "perkIcon", UI("Icon", perk, typeof(Image)).GetComponent<Image>());
            var timed = UI("Timed", perk, typeof(Image)).GetComponent<Image>();
            timed.sprite = HostPlayer.Asset<Sprite>("PerkTimed");
            Set(handler, field + "timedIcon", timed);
            Set(handler, field + "name", Text(perk, "Name"));
            Set(handler, field + "desc", Text(perk, "Desc"));
        }
        Button(list, "MENU_BACK", "OnBack");
        // Hotkeys runs on the finished menu. It adds no SelectableSoundComponent, so End's sound
        // wiring is unaffected by having run first.
        return Hotkeys(End());
    }

    /// <summary>The Submit and Cancel hints under a HotkeyComponent, which the menu tells its player.</summary>
    private static MenuComponent Hotkeys(MenuComponent menu)
    {
        // The hint objects are made with Obj, so they have plain Transforms rather than
        // RectTransforms: one HotkeySpriteRendererComponent for Submit, then one for Cancel.
        var hotkeys = UI("Hotkeys", menu.gameObject, typeof(HotkeyComponent));
        foreach (var binding in new[] { "Submit", "Cancel" })
            Json(Obj(binding, hotkeys, typeof(HotkeySpriteRendererComponent)).GetComponent<HotkeySpriteRendererComponent>(), $"{{bindingType:'{binding}'}}");
        return menu;
    }

    private MenuComponent Popup()
    {
        Begin(MenuType.Popup, typeof(PopupMenuHandler));
        Set(handler, "header", Text(root, "Header"));
        Set(handler, "message", Text(root, "Message"));
        Button(UI("Buttons", root), "MENU_OK", "OnOk");
        return End();
    }

    private MenuComponent PlayerMonitor()
    {
        Begin(MenuType.Tilt5PlayerMonitor, typeof(PlayerDisconnectedMenuHandler));
        Set(handler, "caption", Text(root, "Caption"));
        var indicators = UI("Indicators", root);
        Set(handler, "indicatorRoot", indicators);
        // Player1 to Player4 each get a Status text, stored at indexes 0 to 3 of
        // playerStatusIndicators, which grows as needed.
        for (int i = 0; i < 4; i++) Set(handler, $"playerStatusIndicators[{i}]", Text(UI($"Player{i + 1}", indicators), "Status"));
        var list = UI("Buttons", root);
        Set(handler, "resumeButton", Button(list, "GAME_RESUME", "OnResume"));
        Set(handler, "mainMenuButton", Button(list, "GAME_MAIN_MENU", "OnMainMenu"));
        // The Back button calls OnResume, the same method as the Resume button.
        Set(handler, "backButton", Button(list, "MENU_BACK", "OnResume"));
        return End();
    }
}

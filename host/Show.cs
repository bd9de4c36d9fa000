/*
 * Writes a plain-text snapshot of the running game to a TextWriter, with one fact per line. Print
 * always starts with the frame line and the loading splash alphas. It stops after "state -" when
 * no GameManager exists. Otherwise it reads the managers' Instance singletons for heroes, zombies,
 * waves, perks, announcements, screen effects and audio, and calls Player for each menu root in
 * player order. Player, Texts and the HUD collection all go through Walk, which visits active
 * objects depth first and lets the visitor prune subtrees. Every float passes through F, so the
 * output does not depend on the machine's locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TiltFive;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameHost;

/// <summary>Prints what the players see, one fact a line (the format is in the README).</summary>
internal static class Show
{
    public static void Print(TextWriter o)
    {
        o.WriteLine($"frame {Time.frameCount} time {F(Time.unscaledTime)} timescale {F(Time.timeScale)}");
        var loading = UnityEngine.Object.FindObjectOfType<LoadingController>();
        if (loading != null)
        {
            // These are the splash CanvasGroups under the controller, printed as name and alpha.
            var splashes = loading.GetComponentsInChildren<CanvasGroup>().Select(g => $"{g.name} {F(g.alpha)}").ToList();
            o.WriteLine("loading" + (splashes.Count > 0 ? " splash " + string.Join(" ", splashes) : ""));
        }
        // This check comes before any use of an Instance property, so the Loading scene prints
        // only the first lines.
        if (UnityEngine.Object.FindObjectOfType<GameManager>() == null)
        {
            o.WriteLine("state -");
            return;
        }

        var game = GameManager.Instance;
        var logo = Scenes.Logo;
        o.WriteLine($"state {game.CurrentGameState} mode {game.CurrentGameMode} logo {(logo != null && logo.activeInHierarchy ? "on" : "off")}");
        // Sorting by PlayerIndex prints P1's lines first.
        foreach (var root in GameObject.FindGameObjectsWithTag(Scenes.MenuRootTag).OrderBy(r => r.GetComponent<PlayerIdentifier>().PlayerIndex))
            Player(o, root);

        // Heroes whose objects are inactive are left out.
        foreach (var hero in HeroesManager.Instance.AllPlayerHeroes.Where(h => h.gameObject.activeSelf))
        {
            var weapon = hero.GetWeapon();
            var state = hero.HeroStateInfo;
            // Health is rounded up, so 2.1 of 10 prints as 3/10.
            o.WriteLine($"hero {hero.PlayerIndex} {(hero.IsAlive ? "alive" : "dead")} {Mathf.CeilToInt(state.Health)}/{Mathf.CeilToInt(state.MaxHealth)} " +
                        $"{(weapon != null ? $"{weapon.Type} {weapon.Ammo}{(weapon.IsReloading ? " reloading" : "")}" : "unarmed")} " +
                        $"at {F(hero.Position.x)},{F(hero.Position.y)} {hero.CurrentAction}");
        }

        var bunker = TdManager.Instance.Bunker;
        // Zombie positions are projected onto the x,z ground plane, and the three nearest the
        // origin are kept. Ordering uses the squared length, so (3, 4) sorts by 25 without a
        // square root.
        var near = ZombiesManager.Instance.AliveZombies.Select(z => new Vector2(z.transform.position.x, z.transform.position.z))
            .OrderBy(v => v.sqrMagnitude).Take(3).Select(v => $" {F(v.x)},{F(v.y)}");
        // The bunker part is added only when a bunker exists and is instantiated.
        o.WriteLine($"zombies {ZombiesManager.Instance.AliveZombiesCount}{(near.Any() ? " near" + string.Concat(near) : "")} units {ArenaUnitsManager.Instance.AliveArenaUnits.Count()} " +
                    $"bonuses {BonusesManager.Instance.AliveBonuses.Count()} turrets {TdManager.Instance.AliveTurrets.Count()}" +
                    (bunker != null && bunker.IsInstantiated ? $" bunker {Mathf.CeilToInt(bunker.StateInfo.Health)}/{Mathf.CeilToInt(bunker.StateInfo.MaxHealth)}" : ""));
        var statistic = GameStatisticManager.Instance;
        o.WriteLine($"wave passed {ZombiesWavesManager.Instance.ClampedPassedWavesCount} current {ZombiesWavesManager.Instance.CurrentWave}");
        o.WriteLine($"level {statistic.XpStateInfo.Level} xp {F(statistic.XpStateInfo.Xp)} perks {statistic.XpStateInfo.Perks} score {statistic.TotalScore} money {TdManager.Instance.Money}");

        var perks = new List<string>();
        foreach (var hud in UnityEngine.Object.FindObjectsOfType<PerksHud>())
            foreach (var panel in hud.Panel.Where(p => p.GameObject.activeInHierarchy))
            {
                // The perk type is found by matching the icon's sprite against the config. When
                // nothing matches, the sprite's name is printed instead.
                var config = PerksManager.Instance.Config.Perks.FirstOrDefault(c => c.Icon == panel.Icon.sprite);
                perks.Add($"{PlayerOf(hud)} {config?.Type.ToString() ?? panel.Icon.sprite?.name} {F(panel.Icon.fillAmount)}");
            }
        o.WriteLine("perks " + (perks.Count > 0 ? string.Join(" | ", perks) : "-"));

        // Announcements are ordered by their "P<n>" label, which is found on the nearest
        // PlayerIdentifier parent.
        var announcements = UnityEngine.Object.FindObjectsOfType<Announcement>()
            .OrderBy(a => PlayerOf(a))
            .Select(a => $"{PlayerOf(a)} {Quote(a.GetComponent<TextMeshProUGUI>().text)} {(a.GetComponent<TextMeshProUGUI>().enabled ? "shown" : "hidden")}").ToList();
        o.WriteLine("announce " + (announcements.Count > 0 ? string.Join(" | ", announcements) : "-"));

        // The playing sources are gathered once, then split by the "Music" name prefix that
        // AudioManager gives its channel objects.
        var sources = AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying && s.clip != null).ToList();
        var cameras = CamerasManager.Instance;
        o.WriteLine($"screen brightness {F(cameras.PostBrightness)} effect {cameras.PostEffectType} vignette {(cameras.PostVignetteEnable ? "on" : "off")}");
        o.WriteLine("music " + List(sources.Where(s => s.name.StartsWith("Music")).Select(s => $"{s.clip.name} {F(s.volume)}")));
        o.WriteLine("sounds " + List(sources.Where(s => !s.name.StartsWith("Music")).Select(s => s.clip.name)));
    }

    /// <summary>One line per open menu, then the HUD line.</summary>
    private static void Player(TextWriter o, GameObject root)
    {
        var player = root.GetComponent<PlayerIdentifier>().PlayerIndex;
        var p = $"P{(int)player}";
        // selected stays null when the current event system isn't a TiltFiveEventSystem, and then
        // every menu prints "sel -".
        Selectable selected = null;
        (EventSystem.current as TiltFiveEventSystem)?.TryGetSelected(player, out selected);
        var menus = root.GetComponentsInChildren<MenuComponent>().ToList();
        // "menu -" is printed only when the root has no MenuComponent at all.
        if (menus.Count == 0) o.WriteLine($"{p} menu -");
        foreach (var menu in menus)
        {
            // "(Clone)" is stripped, so an instantiated menu prints under its template's name.
            var line = $"{p} menu {menu.name.Replace("(Clone)", "")}";
            // A selection counts only for the menu that contains it.
            bool hasSelection = selected != null && selected.transform.IsChildOf(menu.transform);
            line += hasSelection ? $" sel {selected.name}{Texts(selected.gameObject, null)}{Colour(selected)}" : " sel -";
            // The selected control's subtree is skipped here because its texts were already
            // printed after "sel".
            line += " |" + Texts(menu.gameObject, hasSelection ? selected.gameObject : null);
            var ranks = menu.GetComponentsInChildren<RankLineBase>().ToList();
            if (ranks.Count > 0)
            {
                // The player's own rank line is recognised by its yellow rank colour.
                var own = ranks.FirstOrDefault(r => r.RankColor == Color.yellow);
                // Only the first and last lines are printed; with 10 lines, that is ranks[0] and
                // ranks[9].
                line += $" ranks {ranks.Count} {Rank(ranks[0])} .. {Rank(ranks[^1])}" + (own != null ? $" own {Rank(own)}" : "");
            }
            var scroll = menu.GetComponentInChildren<ScrollRect>();
            if (scroll != null) line += $" scroll {F(scroll.verticalNormalizedPosition)}";
            o.WriteLine(line);
        }
        var cameras = CamerasManager.Instance;
        // The board array is indexed by player number minus one, so player 1 reads
        // firstPlayerTiltGameBoard.
        var board = new[] { cameras.firstPlayerTiltGameBoard, cameras.secondPlayerTiltGameBoard, cameras.thirdPlayerTiltGameBoard, cameras.fourthPlayerTiltGameBoard }[(int)player - 1];
        if (board != null) o.WriteLine($"{p} board {F(board.transform.position.x)},{F(board.transform.position.z)}");
        // Only the root's direct children are searched for the HUD tag.
        var hud = root.transform.Cast<Transform>().FirstOrDefault(t => t.CompareTag(Scenes.HudTag));
        if (hud == null) return;
        var items = new List<string>();
        Walk(hud.gameObject, go =>
        {
            // The perks HUD subtree is skipped because the perks line already reports it.
            if (go.GetComponent<PerksHud>() != null) return false;
            if (go.GetComponent<SpriteRenderer>() is { } sprite && sprite.sprite != null) items.Add($"{go.name}={sprite.sprite.name}");
            if (go.GetComponent<TMP_Text>() is { } text && text.enabled && text.text.Length > 0) items.Add($"{go.name}={Clean(text.text)}");
            return true;
        });
        if (items.Count > 0) o.WriteLine($"{p} hud {string.Join(" ", items)}");
    }

    /// <summary>The colour of the selected control's text, as #RRGGBB.</summary>
    private static string Colour(Selectable selected)
    {
        var text = selected.GetComponentInChildren<TMP_Text>();
        // Each channel is scaled to 0..255, truncated and printed as hex: r = 1.0 gives FF, and
        // 0.5 gives 127, which is 7F.
        return text == null ? "" : $" #{(int)(text.color.r * 255):X2}{(int)(text.color.g * 255):X2}{(int)(text.color.b * 255):X2}";
    }

    /// <summary>
    /// A badge is printed only when it exists and its colour is not fully transparent.
    /// </summary>
    private static string Rank(RankLineBase line) => $"#{line.Rank} {Quote(line.UserName)} {line.Scores}" + (line.Badge != null && line.BadgeColor.a > 0 ? $" [{line.Badge.name}]" : "");

    /// <summary>The visible texts (quoted) and sprites ([name]) under the object, leaving out one subtree and rank lines.</summary>
    private static string Texts(GameObject from, GameObject skip)
    {
        var items = new List<string>();
        Walk(from, go =>
        {
            if (go == skip || go.GetComponent<RankLineBase>() != null) return false;
            // An enabled CanvasGroup with alpha 0 hides its whole subtree from the output.
            if (go.GetComponents<CanvasGroup>().Any(g => g.enabled && g.alpha <= 0)) return false;
            if (go.GetComponent<TMP_Text>() is { } tmp && tmp.enabled && tmp.text.Length > 0) items.Add(Quote(tmp.text));
            if (go.GetComponent<Text>() is { } text && text.enabled && text.text.Length > 0) items.Add(Quote(text.text));
            if (go.GetComponent<Image>() is { } image && image.enabled && image.sprite != null) items.Add($"[{image.sprite.name}]");
            if (go.GetComponent<SpriteRenderer>() is { } renderer && renderer.sprite != null) items.Add($"[{renderer.sprite.name}]");
            return true;
        });
        return string.Concat(items.Select(i => " " + i));
    }

    /// <summary>Visits the active objects depth first; the visitor returns false to skip a subtree.</summary>
    private static void Walk(GameObject go, Func<GameObject, bool> visit)
    {
        // An inactive object, or a false answer from the visitor, stops the walk before any child
        // is visited.
        if (!go.activeInHierarchy || !visit(go)) return;
        foreach (Transform child in go.transform) Walk(child.gameObject, visit);
    }

    /// <summary>
    /// Inactive parents count as well (true). With no identifier, the label falls back to
    /// PlayerIndex.None.
    /// </summary>
    private static string PlayerOf(Component c) => $"P{(int)(c.GetComponentInParent<PlayerIdentifier>(true)?.PlayerIndex ?? PlayerIndex.None)}";

    private static string List(IEnumerable<string> names)
    {
        // Repeats are collapsed: two "click" entries print as "click x2", and an empty input
        // prints "-".
        var groups = names.GroupBy(n => n).Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key).ToList();
        return groups.Count > 0 ? string.Join(" ", groups) : "-";
    }

    /// <summary>
    /// Line breaks are flattened: "\r" is dropped and "\n" becomes " / ", so one fact stays on one
    /// output line.
    /// </summary>
    private static string Clean(string text) => text.Replace("\r", "").Replace("\n", " / ");

    private static string Quote(string text) => "\"" + Clean(text) + "\"";

    /// <summary>
    /// Two decimals, always with a dot: 1.5f prints as "1.50".
    /// </summary>
    private static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);
}

/*
 * Drives seeded game rounds through InGame scripts of frames, input and "show" dumps, then calls
 * PerksManager directly to draw, use, restore, finish and rescale perks. Round picks a mode
 * through the menus and arms every hero with a pistol. Draws and Offered sample the random offer
 * many times, so their absence checks are statistical. The handler theory uses Probe and Expect to
 * compare one value before the perk, while it is active and after it ends. It reuses the running
 * round when the state allows, so its cases depend on the order in which they run.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using VELTENOR.Entities;
using Xunit;
using static ModeType;
using static PerkType;

/// <summary>Perks; the rules of PerksManager/PerksController; the handlers.</summary>
[Collection("InGame")]
public class PerkTests
{
    /// <summary>
    /// One stick tilt down, then release, each for one frame; this moves a menu selection down by
    /// one entry.
    /// </summary>
    private const string Down = "wand 1 stick 0 -1\nframes 1\nwand 1 stick 0 0\nframes 1\n";
    private static PerksManager Perks => PerksManager.Instance;
    /// <summary>
    /// Index 1 exists only once a second hero is in the round, as in Co-op.
    /// </summary>
    private static HeroController Mate => HeroesManager.Instance.GetHero(1);

    /// <summary>A round of the mode (Co-op for two) from the menus, heroes armed; returns hero 0.</summary>
    private static HeroController Round(ModeType mode)
    {
        // Fixed seed, so perk draws and spawns repeat from run to run.
        InGame.Start("--seed", "1", "--offline");
        // Waits out the intro, confirms, steps down (int)mode times to the mode, and confirms
        // again. Co-op needs a third confirm, for the second player.
        InGame.Run("frames 600\nwand 1 press A\nframes 30\n" + string.Concat(Enumerable.Repeat(Down, (int)mode))
            + "wand 1 press A\nframes 30" + (mode == Coop ? "\nwand 1 press A\nframes 30" : ""));
        foreach (var h in HeroesManager.Instance.AlivePlayerHeroes) h.SetWeapon(WeaponType.Pistol, false);
        // A Td round walks hero 0 up for 40 frames, while other modes only run 2 frames; in every
        // mode the game must then be Started.
        InGame.Run(mode == Td ? "axis MoveVertical1 1\nframes 40\naxis MoveVertical1 0\nframes 2" : "frames 2");
        Assert.Equal(GameState.Started, GameManager.Instance.CurrentGameState);
        return HeroesManager.Instance.GetHero(0);
    }

    /// <summary>
    /// Each draw fills a fresh four-slot array, so draws share no storage and can be compared
    /// afterwards.
    /// </summary>
    private static PerkConfig[][] Draws(HeroController hero, int count) => Enumerable.Range(0, count).Select(_ =>
    {
        var perks = new PerkConfig[4];
        Perks.FillArrayOfSupportedPerks(hero, ref perks);
        return perks;
    }).ToArray();

    /// <summary>
    /// Looks for the type in 1200 slots (300 draws of 4); a false result means not seen, not proven
    /// impossible.
    /// </summary>
    private static bool Offered(HeroController hero, PerkType type) => Draws(hero, 300).Any(d => d.Any(p => p.Type == type));

    [Fact]
    public void PerkPointOpensTheMenuAndTheChosenPerkRunsItsCourse()
    {
        var hero = Round(Survival);
        hero.Untouchable = true;
        // With no perk points, ShowPerks opens no menu, so "P1 menu -".
        Assert.Contains("P1 menu -", InGame.Run("frames 300\npress ShowPerks1\nframes 2\nshow"));

        // The asserted line shows that 250 XP reaches level 3 with one perk point, and that
        // opening the menu pauses time.
        GameStatisticManager.Instance.XpStateInfo.AddXp(250, true);
        var show = InGame.Run("press ShowPerks1\nframes 2\nshow");
        Assert.Contains("timescale 0.00", show);
        Assert.Contains("level 3 xp 250.00 perks 1 ", show);
        var menu = show.Split('\n').First(l => l.StartsWith("P1 menu Perks sel Perk1 "));
        // Captures each offered type name and whether it carries the PerkTimed tag, then matches
        // the name to its config. The tag must agree with IsTemporary.
        var offer = Regex.Matches(menu, @"""Perk \d"" \[(\w+)\]( \[PerkTimed\])? ""[^""]+"" ""[^""]+""")
            .Select(m => (P: Perks.Config.Perks.First(p => $"{p.Type}" == m.Groups[1].Value), T: m.Groups[2].Success)).ToList();
        Assert.Equal(4, offer.Select(o => o.P).Distinct().Count());
        Assert.All(offer, o => Assert.True((o.P.ModeType & PerkModeType.Survival) != 0 && o.T == o.P.IsTemporary));

        // The menu opens with Perk1 selected, so pressing A takes offer[0].
        var perk = offer[0].P;
        show = InGame.Run("wand 1 press A\nframes 2\nshow");
        Assert.Contains("timescale 1.00", show);
        Assert.Contains($"announce P1 \"{LocalizationManager.Instance.Get(perk.NameId)}\" shown", show);
        Assert.Contains("perk_activate", show);
        if (perk.IsTemporary)
        {
            // The asserted progress is 0.50 after Duration*30 frames, and the perk is gone after
            // Duration*60 in all; for a Duration of 10 that is 0.50 at frame 300 and gone by frame
            // 600.
            Assert.Contains($"perks P1 {perk.Type} 0.50", InGame.Run($"frames {perk.Duration * 30 - 2}\nshow"));
            show = InGame.Run($"frames {perk.Duration * 30 + 2}\nshow");
            Assert.Contains("perks -", show);
            Assert.Contains("perk_deactivate", show);
        }

        // The point is spent, so ShowPerks now brings up the pause menu; four downs and A leave
        // Resume selected.
        show = InGame.Run("press ShowPerks1\nframes 2\n" + Down + Down + Down + Down + "wand 1 press A\nframes 2\nshow");
        Assert.Contains("P1 menu Pause sel Resume", show);
    }

    [Theory]
    [InlineData(Survival)]
    [InlineData(Td)]
    [InlineData(Coop)]
    public void EachModeOffersFourDistinctPerksOfItsOwn(ModeType mode)
    {
        var hero = Round(mode);
        // Mode value n maps to PerkModeType bit 1<<n; a mode of value 2 tests flag 4.
        var flag = (PerkModeType)(1 << (int)mode);
        var draws = Draws(hero, 400);
        Assert.All(draws, d => Assert.Equal(4, d.Select(p => p.Type).Distinct().Count()));
        var offered = draws.SelectMany(d => d).Distinct().ToList();
        Assert.All(offered, p => Assert.True((p.ModeType & flag) != 0));
        // The union of 400 draws must equal exactly the config perks carrying the flag, none
        // missing and none extra.
        Assert.Equal(Perks.Config.Perks.Count(p => (p.ModeType & flag) != 0), offered.Count);
    }

    [Fact]
    public void UsedPerksLeaveTheOfferUntilRestoredAndTheEmptiedPoolRefills()
    {
        var hero = Round(Coop);
        // Healer, used with false, is asserted to stay offered, whereas the other three, used with
        // the default, leave the offer.
        Perks.UsePerk(hero, Healer, false);
        Perks.UsePerk(hero, AllHealed);
        Perks.UsePerk(hero, Dodger);
        Perks.UsePerk(Mate, GrimDeal);
        Assert.True(Offered(hero, Healer));
        Assert.False(Offered(hero, AllHealed) || Offered(hero, Dodger) || Offered(Mate, GrimDeal));

        // RestorePerks brings back AllHealed but not the still-active Dodger, which returns only
        // once FinishActivePerks has ended it.
        Perks.RestorePerks();
        Assert.True(Offered(hero, AllHealed));
        Assert.False(Offered(hero, Dodger) || Offered(Mate, GrimDeal));
        Perks.FinishActivePerks(hero, Dodger);
        Perks.RestorePerks();
        Assert.True(Offered(hero, Dodger));

        hero = Round(Td);
        // Using every Td perk but the first three leaves fewer than four unused. The draw still
        // holds four distinct types, including used ones, so the pool has refilled.
        var used = Perks.Config.Perks.Where(p => (p.ModeType & PerkModeType.Td) != 0).Skip(3).Select(p => p.Type).ToList();
        foreach (var type in used) Perks.UsePerk(hero, type);
        Assert.Equal(4, Draws(hero, 1)[0].Select(p => p.Type).Distinct().Count());
        Assert.Contains(used, type => Offered(hero, type));
    }

    [Fact]
    public void DurationMultiplierRescalesActivePerksKeepingTheirProgress()
    {
        var hero = Round(Survival);
        hero.Untouchable = true;
        Perks.UsePerk(hero, Dodger);
        Perks.SetDurationMultiplier(hero, 1.5f);
        // At multiplier 1.5, 900 frames cover half the lifetime, so the whole span is 1800 frames,
        // or 1200 at 1.0.
        Assert.Contains("perks P1 Dodger 0.50", InGame.Run("frames 900\nshow"));
        Perks.SetDurationMultiplier(hero, 0.5f);
        // Switching to 0.5 keeps the 0.50 progress and only shortens what remains: 1200*0.5=600
        // frames in all, 300 of them left.
        Assert.Contains("perks P1 Dodger 0.50", InGame.Run("show"));
        // 240 more frames is 0.4 of 600, which leaves 0.10; the last 60 frames plus one end the
        // perk and clear DodgeChance.
        Assert.Contains("perks P1 Dodger 0.10", InGame.Run("frames 240\nshow"));
        Assert.Contains("perks -", InGame.Run("frames 61\nshow"));
        Assert.Equal(0, hero.DodgeChance);
    }

    [Fact]
    public void SameClassReplacesTheOldestEndsAtTheLimitAndForceReleaseEndsAll()
    {
        var hero = Round(Survival);
        Perks.UsePerk(hero, Doomed);
        Perks.UsePerk(hero, Invisible);
        // Doomed's doubled XP multiplier is already back to 1 once Invisible is used.
        Assert.Equal(1, GameStatisticManager.Instance.XpStateInfo.XpMultiplier);
        Assert.False(ZombiesManager.Instance.AbleSee);
        Perks.UsePerk(hero, UziTimed);
        Perks.UsePerk(hero, Dodger);
        Assert.True(ZombiesManager.Instance.AbleSee);
        // After two more perks Invisible's effect is gone, and only the two newest are listed,
        // both at full time.
        Assert.Contains("perks P1 UziTimed 1.00 | P1 Dodger 1.00", InGame.Run("show"));

        // The effects revert at once, but the UziTimed entry stays listed until the next frame.
        // Only then does the list empty and perk_deactivate appear.
        Perks.ForceReleaseAll(hero);
        Assert.Equal(0, hero.DodgeChance);
        Assert.Equal(WeaponType.Pistol, hero.GetWeapon().Type);
        Assert.Contains("perks P1 UziTimed", InGame.Run("show"));
        var show = InGame.Run("frames 1\nshow");
        Assert.Contains("perks -", show);
        Assert.Contains("perk_deactivate", show);
    }

    /// <summary>A hero property by name, or a value of the world's.</summary>
    private static string Probe(HeroController hero, string what)
    {
        // Heights are read lazily, so hexUp and hexDown count the grid as it is when the switch
        // below runs.
        HexManager.Instance.GetHexesDataArraysUnsafe(out var hexes);
        var heights = Enumerable.Range(0, hexes.heights.Length).Select(i => hexes.heights[i]);
        var (z, td, xp) = (ZombiesManager.Instance, TdManager.Instance, GameStatisticManager.Instance.XpStateInfo);
        var mines = ArenaUnitsManager.Instance.AliveArenaUnits.Count(u => u.Type == ArenaUnitType.Mine);
        // Any name not matched here is read by reflection as a public HeroController property of
        // that name.
        object value = what switch
        {
            "health" => hero.HeroStateInfo.Health,
            "maxHealth" => hero.HeroStateInfo.MaxHealth,
            "weapon" => hero.GetWeapon().Type,
            "heroes" => Object.FindObjectsOfType<HeroController>().Length,
            "zombies" => z.AliveZombiesCount,
            "zombieHp" => z.AliveZombies.Sum(z => z.Health),
            "nearest" => z.AliveZombies.Min(z => (z.transform.localPosition.XZ() - hero.Position).magnitude),
            "zombieSpeed" => SystemsManager.Instance.ZombiesSystem.SpeedMultiplier,
            "ableSee" => z.AbleSee,
            "mines" => mines,
            "killUnits" => ArenaUnitsManager.Instance.KillUnits,
            "xpMul" => xp.XpMultiplier,
            "timeScale" => Time.timeScale,
            "hexUp" => heights.Count(h => h > 0.2f),
            "hexDown" => heights.Count(h => h < -0.2f),
            "shield" => td.Bunker.Shielded,
            "sellMul" => td.SellPriceMultiplier,
            "money" => td.Money,
            "freeTurrets" => td.FreeTurrets,
            "turretDamage" => td.AliveTurrets.First().DamageMultiplier,
            "turretWeapon" => td.AliveTurrets.First().GetWeapon().Type,
            "mateHealth" => Mate.HeroStateInfo.Health,
            "mateWeapon" => Mate.GetWeapon().Type,
            _ => typeof(HeroController).GetProperty(what).GetValue(hero)
        };
        // Results are compared as strings, so InlineData values must match ToString output, such
        // as "0.5", "True" or "M60".
        return value.ToString();
    }

    /// <summary>The value, "+"/"-" more/less than before the perk, "!" other, "*" any; null: as before.</summary>
    private static void Expect(string expected, string before, string seen)
    {
        // For "+" and "-" both strings are parsed and compared; an unchanged value fails either
        // one. Example: before "60" and seen "75" passes "+". A null expectation means the value
        // must equal before.
        if (expected == "+" || expected == "-") Assert.Equal(expected == "+", float.Parse(seen) > float.Parse(before));
        else if (expected == "!") Assert.NotEqual(before, seen);
        else if (expected != "*") Assert.Equal(expected ?? before, seen);
    }

    [Theory]
    [InlineData(FastLoader, "ReloadingTimeMultiplier", "0.5")]
    [InlineData(ExtendedAmmobox, "MagazineSizeMultiplier", "1.2")]
    [InlineData(AnxiousLoader, "ReloadingBoost", "True")]
    [InlineData(Dodger, "DodgeChance", "0.5")]
    [InlineData(Regeneration, "health", "+", "*")]
    [InlineData(HotTempered, "DamageMultiplier", "1.5")]
    [InlineData(Untouchable, "Untouchable", "True")]
    [InlineData(BurningPhoenix, "ExtraLives", "1")]
    [InlineData(SwordMaster, "MeleeDamageMultiplier", "3")]
    [InlineData(FreezingBullets, "ShotsFreezing", "0.5")]
    [InlineData(WindRose, "ShotDirections", "8")]
    [InlineData(Heavyload, "SpeedMultiplier", "0.75")]
    [InlineData(Doppelganger, "heroes", "+")]
    [InlineData(BarrelGreaser, "FireRateMultiplier", "1.5")]
    [InlineData(NoFate, "Immortal", "True")]
    [InlineData(PiercingBullets, "PiercingShots", "True")]
    [InlineData(RandomWeapon, "weapon", "!", "*")]
    [InlineData(M60Timed, "weapon", "M60")]
    [InlineData(SpeedForHealth, "maxHealth", "50")]
    [InlineData(BadBurningPhoenix, "IsAlive", "True", "*")]
    [InlineData(Bullseye, "AutoAim", "True")]
    [InlineData(Turret, "PolymorphicEnambled", "True")]
    [InlineData(TheEnd, "zombies", "0", "*")]
    [InlineData(DeadlyTouch, "zombies", "-", "*")]
    [InlineData(Freezer, "zombieSpeed", "0.1")]
    [InlineData(NukeDamage, "zombies", "0", "*")]
    [InlineData(Miner, "mines", "+")]
    [InlineData(Minesweeper, "mines", "-", "*")]
    [InlineData(Scarebomb, "zombieSpeed", "0.5")]
    [InlineData(Doomed, "xpMul", "2")]
    [InlineData(BreathingRoom, "nearest", "+", "*")]
    [InlineData(Invisible, "ableSee", "False")]
    [InlineData(InfernalContract, "xpMul", "0.5")]
    [InlineData(Pyrokinetic, "zombieHp", "-", "*")]
    [InlineData(Hexawall, "hexUp", "+")]
    [InlineData(Hexahole, "hexDown", "+")]
    [InlineData(Timelapse, "timeScale", "0.5")]
    [InlineData(ArenaClean, "killUnits", "True", "*")]
    [InlineData(WaveNorth, "hexUp", "+", "*")]
    [InlineData(FlagShield, "shield", "True")]
    [InlineData(UpgradeTurrets, "turretDamage", "2")]
    [InlineData(UpgradeTurretsVolcanoTimed, "turretWeapon", "Volcano")]
    [InlineData(ExpensiveSell, "sellMul", "2")]
    [InlineData(GiveTurretMoney, "money", "+", "*")]
    [InlineData(FreeTurret, "freeTurrets", "1", "*")]
    [InlineData(FlagMoat, "hexDown", "+")]
    [InlineData(AllHealed, "mateHealth", "100", "*")]
    [InlineData(FriendHealer, "mateHealth", "+", "*")]
    [InlineData(Transplantation, "mateHealth", "60", "*")]
    [InlineData(Tank, "Priority", "High")]
    [InlineData(ArmyOfOne, "DamageMultiplier", "2")]
    [InlineData(BloodTransfusion, "mateHealth", "60", "*")]
    [InlineData(LifeStealer, "mateHealth", "-", "*")]
    [InlineData(CoopUziTimed, "mateWeapon", "Uzi")]
    public void HandlersChangeTheGameUntilTheirPerkEnds(PerkType type, string what, string during, string after = null)
    {
        // The mode comes from PerkType ranges, AllHealed..ShuffleWeapons for Co-op and
        // FlagShield..FlagMoat for Td, so it relies on the enum's declaration order.
        var mode = type >= AllHealed && type <= ShuffleWeapons ? Coop : type >= FlagShield && type <= FlagMoat ? Td : Survival;
        var hero = HeroesManager.Instance?.GetHero(0);
        // A Started round of the right mode with no dead hero is kept, saving a restart for each
        // case.
        if (GameManager.Instance?.CurrentGameState != GameState.Started || GameManager.Instance.CurrentGameMode != mode
            || HeroesManager.Instance.DeadPlayerHeroes.Any()) hero = Round(mode);
        // Health 60, and mate health 30 below, leave room for healing perks to raise them to 60 or
        // 100.
        hero.HeroStateInfo.Health = 60;
        hero.SetWeapon(WeaponType.Pistol, false);
        // No zombies, paused waves and flat hexes, so each probe changes only through the perk.
        ZombiesManager.Instance.KillAll();
        ZombiesWavesManager.Instance.Pause();
        HexManager.Instance.Reset();
        InGame.Run("frames 2");
        // The turret probes read the first live turret, so Td needs at least one.
        if (mode == Td && !TdManager.Instance.AliveTurrets.Any()) TdManager.Instance.TryByOrSellTurret(hero);
        if (mode == Coop) Mate.HeroStateInfo.Health = 30;
        if (what == "mines" || what == "killUnits")
            foreach (var x in new[] { 3, 5, 7 }) ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.Mine, hero.Position + Vector2.left * x);
        if (what.StartsWith("zombies") || what == "nearest")
            for (int i = 0; i < 3; i++)
            {
                // Zombies at offsets 0.9, 2.9 and 4.9 to the right of the hero.
                var (system, position) = (SystemsManager.Instance.ZombiesSystem, hero.Position + new Vector2(0.9f + i * 2, 0));
                // A spawn appends one zombie, so the newest sits at index count-1 and is moved
                // there.
                ZombiesManager.Instance.Spawn(0, 1);
                system.GetDataArraysUnsafe(out ZombieArrayData zombies);
                system.ChangeEntityPosition(new Entity(zombies.count - 1), ref position);
            }
        InGame.Run("frames 1");

        var before = Probe(hero, what);
        Perks.UsePerk(hero, type);
        // 20 frames give the handler time to act before the value is read.
        InGame.Run("frames 20");
        Expect(during, before, Probe(hero, what));
        Perks.FinishActivePerks(hero, type);
        InGame.Run("frames 1");
        Expect(after, before, Probe(hero, what));
    }
}

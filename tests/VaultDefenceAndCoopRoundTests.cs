/*
 * Tests that drive the running game by feeding text scripts to InGame.Run and then checking its
 * "show" output and the singleton managers' state. Every test begins with InGame.Start on seed 1,
 * either directly or through Prepare, so positions and values printed by "show" repeat from run to
 * run. The string helpers build the script steps: they press a wand trigger, move a menu
 * selection, hold movement axes, or pick the last matching output line. The tests share static
 * singletons, and the "InGame" collection keeps them from running in parallel.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using VELTENOR.Entities;
using Xunit;

/// <summary>The vault defence and co-op rounds, and the rules they rest on.</summary>
[Collection("InGame")]
public class VaultDefenceAndCoopRoundTests
{
    /// <summary>
    /// The script waits 600 frames, holds wand 1's trigger for 2 frames, releases it, then waits 30
    /// frames.
    /// </summary>
    private const string Play = "frames 600\nwand 1 trigger 1\nframes 2\nwand 1 trigger 0\nframes 30\n";
    private static GameManager Game => GameManager.Instance;
    private static TdManager Td => TdManager.Instance;
    private static HeroController Hero(int i) => HeroesManager.Instance.GetHero(i);
    /// <summary>
    /// Reads a private instance field of GameManager by its name through reflection, so a renamed
    /// field makes the lookup fail at run time.
    /// </summary>
    private static T Field<T>(string name) => (T)typeof(GameManager).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Game);

    /// <summary>Moves player 1's selection down n times and presses it.</summary>
    private static string Pick(int n) => string.Concat(Enumerable.Repeat("wand 1 stick 0 -1\nframes 2\nwand 1 stick 0 0\nframes 2\n", n)) + "wand 1 trigger 1\nframes 2\nwand 1 trigger 0\nframes 30\n";

    /// <summary>
    /// The invariant format prints the floats with a '.' in any culture, for example "axis
    /// MoveHorizontal1 0.866". The axes go back to 0 afterwards so the hero stops moving.
    /// </summary>
    private static string Move(int player, float x, float y, int frames) => System.FormattableString.Invariant(
        $"axis MoveHorizontal{player} {x}\naxis MoveVertical{player} {y}\nframes {frames}\naxis MoveHorizontal{player} 0\naxis MoveVertical{player} 0\nframes 2\n");

    /// <summary>
    /// Takes the last output line that starts with the prefix, so a later "show" wins over earlier
    /// ones in the same output.
    /// </summary>
    private static string Line(string output, string start) => output.Split('\n').Last(l => l.StartsWith(start)).Trim();

    /// <summary>Starts the game and enters Prepare of the mode directly, skipping the menus.</summary>
    private static void Prepare(ModeType mode, uint coopPlayers = 2)
    {
        InGame.Start("--seed", "1");
        InGame.Run(Play);
        Game.coopPlayerCount = coopPlayers;
        Game.CurrentGameMode = mode;
        Game.CurrentGameState = GameState.Prepare;
        // Sets the player count and mode before the state, then runs 10 frames so the change has
        // passed through game updates before the caller reads state.
        InGame.Run("frames 10");
    }

    /// <summary>
    /// Entry [g][i] is the weight of target i in camera group g.
    /// </summary>
    private static float[][] Weights() => Field<CinemachineTargetGroup[]>("targetGroups").Select(g => g.m_Targets.Select(t => t.weight).ToArray()).ToArray();

    [Fact]
    public void TdRoundStartsOutsideTheBunkerTradesTurretsAndEndsWhenTheBunkerFalls()
    {
        InGame.Start("--seed", "1");
        // (0.866, 0.5) is a unit vector at 30 degrees. After 27 frames the hero is at 1.93,1.12,
        // about 2.23 from the origin, and the round is still in Prepare.
        var o = InGame.Run(Play + Pick(1) + Move(1, 0.866f, 0.5f, 27) + "show");
        Assert.Contains("state Prepare mode Td", o);
        Assert.Contains("hero 0 alive 100/100 Shotgun 6 at 1.93,1.12 Idle", o);

        // Six more frames carry the hero about 0.5 further, to roughly 2.7, past the start
        // threshold that the radius test puts between 2.5 and 2.6.
        o = InGame.Run(Move(1, 0.866f, 0.5f, 6) + "show");
        Assert.Contains("state Started mode Td", o);
        Assert.EndsWith("turrets 0 bunker 100/100", Line(o, "zombies"));
        Assert.Equal(ZombieTargetType.Bunker, SystemsManager.Instance.ZombiesTargetsSystem.TargetType);
        Assert.EndsWith("turrets 1 bunker 100/100", Line(InGame.Run("press BuyTurret1\nframes 2\nshow"), "zombies"));
        Assert.Contains("money 50", InGame.Run("show"));
        // The first press buys a turret and leaves 50 money. The second press sells it and money
        // rises to 75.
        Assert.EndsWith("turrets 0 bunker 100/100", Line(InGame.Run("press BuyTurret1\nframes 2\nshow"), "zombies"));
        Assert.Equal(75, Td.Money);

        // Buying again costs 50 (75 to 25), and the swap trades the hero's shotgun for the
        // turret's pistol.
        o = InGame.Run("press BuyTurret1\nframes 2\npress SwapTurretWeapon1\nframes 2\nshow");
        Assert.Contains("hero 0 alive 100/100 Pistol 12 at 2.35,1.35 Idle", o);
        Assert.Equal(25, Td.Money);
        var turret = Td.AliveTurrets.Single();
        Assert.Equal(WeaponType.Shotgun, turret.GetWeapon().Type);

        // The hero does not aim: the turret's kills earn the money.
        InGame.Run("frames 1200");
        Assert.True(Td.Money > 25 && GameStatisticManager.Instance.XpStateInfo.Xp > 0);

        // Waits in 600-frame steps while the round runs, bounded at 20 steps so a bunker that
        // never falls cannot hang the test.
        for (int i = 0; i < 20 && Game.CurrentGameState == GameState.Started; i++) InGame.Run("frames 600");
        o = InGame.Run("frames 60\nshow");
        Assert.Contains("state Finished mode Td", o);
        Assert.EndsWith("bunker 0/100", Line(o, "zombies"));
        Assert.StartsWith("P1 menu Result sel Restart", Line(o, "P1 menu"));
        Assert.Equal(GameStatisticManager.Instance.TotalScore, SaveTools.GetInt(PrefsKey.Stats_HiscoreTd, 0));
        Assert.Equal(0, SaveTools.GetInt(PrefsKey.Stats_HiscoreSurvival, 0));
    }

    [Theory]
    [InlineData(2)]
    [InlineData(4)]
    public void CoopHeroesStandAtTheirSpotsFrameTheirOwnHeroRiseAgainAndFallAllToEnd(int players)
    {
        InGame.Start("--seed", "1");
        var o = InGame.Run(Play + Pick(2) + Pick(players - 2) + "show");
        Assert.Contains("state Prepare mode Coop", o);
        for (int i = 0; i < players; i++)
            Assert.Contains($"hero {i} alive 100/100 unarmed at {(i % 2 == 0 ? "-1.00" : "1.00")},{(i < 2 ? "1.00" : "-1.00")} Idle", o);
        Assert.DoesNotContain($"hero {players} ", o);
        for (int p = 1; p <= 4; p++) Assert.Contains($"P{p} board 0.00,{(players == 2 ? "1.00" : "0.00")}", o);
        Assert.Equal(players, AutoSingletonBehaviour<PadsManager>.Instance.Service.PadsCount);

        TiltFive.TiltFiveManager2.Instance.spectatorSettings.spectatedPlayer = (TiltFive.PlayerIndex)players;
        // Odd players push left and even players push right for 12 frames. The replacements then
        // zero every axis; " -1" is untouched by the first replacement because of its minus sign.
        var arm = string.Concat(Enumerable.Range(1, players).Select(p => $"axis MoveHorizontal{p} {(p % 2 == 0 ? 1 : -1)}\n"));
        InGame.Run(arm + "frames 12\n" + arm.Replace(" 1\n", " 0\n").Replace(" -1\n", " 0\n") + "frames 2");
        Assert.Equal(GameState.Started, Game.CurrentGameState);
        var weights = Weights();
        for (int g = 0; g < 4; g++)
            for (int i = 0; i < 4; i++) Assert.Equal(i == g && i < players ? 1 : 0, weights[g][i]);
        var monitors = new[] { "first", "second", "third", "fourth" }.Select(n => Field<CinemachineVirtualCamera>(n + "PlayerGameMonitorCamera").gameObject.activeSelf);
        // Only the monitor camera at the spectated number is active, and it follows group players
        // - 1.
        Assert.Equal(Enumerable.Range(1, 4).Select(p => p == players), monitors);
        var spectator = Field<CinemachineVirtualCamera>(new[] { "first", "second", "third", "fourth" }[players - 1] + "PlayerGameMonitorCamera");
        Assert.Same(Field<CinemachineTargetGroup[]>("targetGroups")[players - 1].transform, spectator.Follow);
        o = InGame.Run("show");
        for (int i = 0; i < players; i++) Assert.Contains(System.FormattableString.Invariant($"P{i + 1} board {Hero(i).Position.x:0.00},{Hero(i).Position.y:0.00}"), o);

        // Hero 1 presses resurrect too far from the fallen hero 0, then close to it.
        Hero(0).Kill();
        // Hero 1 at 1.98 is about 3.96 from hero 0 at -1.98, so the press changes nothing.
        Assert.Contains("hero 1 alive 100/100 Shotgun 6 at 1.98,1.00 Idle", InGame.Run("frames 2\npress Resurrect2\nframes 2\nshow"));
        o = InGame.Run(Move(2, -1, 0, 30) + "press Resurrect2\nframes 2\nshow");
        Assert.Contains("hero 0 dead 0/100", o);
        // After walking left to -0.39, about 1.59 away, the same press starts resurrecting.
        Assert.Contains("hero 1 alive 100/100 Shotgun 6 at -0.39,1.00 Resurrecting", o);
        // After 120 frames hero 0 is back at half health (50/100) and holds an M16 with 30 rounds.
        Assert.Contains("hero 0 alive 50/100 M16 30 at -1.98,1.00 Idle", InGame.Run("frames 120\nshow"));

        // The round stays Started until the last hero falls, then it becomes Finished.
        for (int i = 0; i < players; i++)
        {
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            Hero(i).Kill();
            InGame.Run("frames 2");
        }
        Assert.Equal(GameState.Finished, Game.CurrentGameState);
    }

    /// <summary>Td Prepare with hero 0 standing still on the x axis, away from the arsenal's weapons.</summary>
    private static HeroController TdHero(float x, bool armed)
    {
        Prepare(ModeType.Td);
        var hero = HeroesManager.Instance.InstantiateHero(0, new Vector2(x, 0));
        if (armed) hero.SetWeapon(WeaponType.Pistol, false);
        InGame.Run("frames 2");
        return hero;
    }

    [Theory]
    [InlineData(2.5f, true, GameState.Prepare)]
    [InlineData(2.6f, true, GameState.Started)]
    [InlineData(4f, false, GameState.Prepare)]
    public void TdStartsWhenTheHeroIsArmedBeyondTheBunkerRadiusRoundedDownPlus0514(float x, bool armed, GameState state)
    {
        TdHero(x, armed);
        // With radius 2.7, a hero at 2.5 stays in Prepare and one at 2.6 starts the round. An
        // unarmed hero at 4 does not start it.
        Assert.Equal(2.7f, Td.Bunker.Radius);
        Assert.Equal(state, Game.CurrentGameState);
    }

    [Fact]
    public void ZombiesTargetTheBunkerOrTheHeroesByTargetType()
    {
        TdHero(3, true);
        var system = SystemsManager.Instance.ZombiesTargetsSystem;
        var targets = system.GetDataArraysUnsafe();
        // In bunker mode the only target is the bunker at the origin.
        Assert.Equal((1, Vector2.zero, CollisionLayer.Bunker), (targets.Count, targets.Positions[0], targets.CollisionsLayers[0]));
        system.TargetType = ZombieTargetType.Heroes;
        InGame.Run("frames 1");
        targets = system.GetDataArraysUnsafe();
        Assert.Equal((1, new Vector2(3, 0), CollisionLayer.Hero), (targets.Count, targets.Positions[0], targets.CollisionsLayers[0]));
    }

    [Theory]
    [InlineData(49, 0, 0, 49, 0)]
    [InlineData(50, 0, 1, 0, 0)]
    [InlineData(0, 1, 1, 0, 0)]
    public void BuyingATurretTakesItsPriceOrAFreeTurret(int money, int free, int turrets, int moneyLeft, int freeLeft)
    {
        var hero = TdHero(3, true);
        (Td.Money, Td.FreeTurrets) = (money, free);
        // 49 money buys nothing. 50 buys a turret and leaves 0. With no money, one free turret
        // still buys a turret and leaves the money at 0.
        Td.TryByOrSellTurret(hero);
        Assert.Equal((turrets, moneyLeft, freeLeft), (Td.AliveTurrets.Count(), Td.Money, Td.FreeTurrets));
    }

    [Fact]
    public void CameraGroupsWeighHeroZeroInTheMenuTheSpawnedHeroesInPrepareAndEachItsOwnInTheRound()
    {
        Prepare(ModeType.Coop, 3);
        Assert.All(Weights(), w => Assert.Equal(new float[] { 1, 1, 1, 0 }, w));
        foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes) hero.SetWeapon(WeaponType.Pistol, false);
        InGame.Run("frames 2");
        // Once every hero holds a weapon, two frames later each group weighs only its own hero and
        // the unused fourth group weighs none.
        Assert.Equal(new[] { new float[] { 1, 0, 0, 0 }, [0, 1, 0, 0], [0, 0, 1, 0], [0, 0, 0, 0] }, Weights());
        Game.CurrentGameState = GameState.Menu;
        // The weights are read right after the state is assigned, with no frames run, so the menu
        // framing applies at once.
        Assert.All(Weights(), w => Assert.Equal(new float[] { 1, 0, 0, 0 }, w));
    }
}

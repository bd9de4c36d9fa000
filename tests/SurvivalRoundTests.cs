/*
 * Plays full Survival rounds through InGame scripts, then tests pieces beneath them directly: aim
 * and its assist, zombie reach, two-player control, arena unit waves, state guards, wave weights,
 * the projectile and hero systems, the result menu and the time text. Survival starts a seeded
 * game, clicks through the menus and can walk hero 0 onto the pistol. Axes builds per-player axis
 * commands. WaitFinished steps the game until the round ends. All tests share the single InGame
 * session through their collection, so each one starts the game again itself.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using VELTENOR.Entities;
using Xunit;

/// <summary>The Survival round, hero control and arena units, and the rules they rest on.</summary>
[Collection("InGame")]
public class SurvivalRoundTests
{
    /// <summary>
    /// A click is a trigger press and release over four frames; Down moves a menu selection by one.
    /// </summary>
    private const string Click = "wand 1 trigger 1\nframes 2\nwand 1 trigger 0\nframes 2\n", Down = "wand 1 stick 0 -1\nframes 2\nwand 1 stick 0 0\nframes 2\n";
    /// <summary>
    /// Holding up for 40 frames walks hero 0 onto the pistol, which starts the round.
    /// </summary>
    private const string Arm = "axis MoveVertical1 1\nframes 40\naxis MoveVertical1 0\nframes 1\n";
    private static GameManager Game => GameManager.Instance;
    private static HeroController Hero => HeroesManager.Instance.GetHero(0);
    private static ArenaUnitsManager Units => ArenaUnitsManager.Instance;
    private static int UnitsCount => Units.AliveArenaUnits.Count();

    /// <summary>Play, Survival; armed: walks onto the pistol.</summary>
    private static void Survival(bool armed = true)
    {
        InGame.Start("--seed", "1");
        InGame.Run("frames 600\n" + Click + "frames 30\n" + Click + "frames 10\n" + (armed ? Arm : ""));
    }

    /// <summary>
    /// Invariant formatting keeps a decimal point in the script, so 0.5 is written as "0.5"
    /// whatever the culture.
    /// </summary>
    private static string Axes(int p, string name, Vector2 v) => FormattableString.Invariant($"axis {name}Horizontal{p} {v.x}\naxis {name}Vertical{p} {v.y}\n");

    /// <summary>
    /// At most 200 steps of 10 frames, stopping once Finished, then a final show; the output of
    /// every step is kept.
    /// </summary>
    private static string WaitFinished() => string.Concat(Enumerable.Range(0, 200).TakeWhile(_ => Game.CurrentGameState != GameState.Finished)
        .Select(_ => InGame.Run("frames 10"))) + InGame.Run("show");

    [Fact]
    public void SurvivalRound()
    {
        Survival(false);
        // Before arming, the round is still in Prepare with the hero unarmed at 0.00,1.67.
        Assert.Matches("state Prepare[^$]*unarmed at 0.00,1.67", InGame.Run("axis MoveVertical1 1\nframes 20\nshow"));
        InGame.Run("frames 20\naxis MoveVertical1 0\nframes 1");
        Assert.Equal((GameState.Started, WeaponType.Pistol), (Game.CurrentGameState, Hero.GetWeapon().Type));

        // Shoots the nearest zombie, walks to the first bonus.
        bool called = false, taken = false;
        BonusController bonus = null;
        // Plays until two waves have passed, with frame 9000 as a cap so a stuck round ends.
        while (ZombiesWavesManager.Instance.ClampedPassedWavesCount < 2 && Time.frameCount < 9000)
        {
            // The first bonus seen is kept as the target, even after it is gone.
            bonus ??= BonusesManager.Instance.AliveBonuses.FirstOrDefault();
            Tools.FindNearestZombiePosition(Hero.Position, out var zombie);
            var walk = bonus != null && !taken ? bonus.transform.localPosition.XZ() - Hero.Position : Vector2.zero;
            var show = InGame.Run(Axes(1, "Aim", (zombie - Hero.Position).normalized) + Axes(1, "Move", walk.normalized) + "frames 10\nshow");
            called |= ZombiesWavesManager.Instance.CurrentWave == 2 && show.Contains("P1 \"New wave!\" shown");
            // A bonus counts as taken only if it vanished while the hero was within 1.5 of it.
            taken |= bonus != null && !BonusesManager.Instance.AliveBonuses.Contains(bonus) && walk.magnitude < 1.5f;
        }
        var statistic = GameStatisticManager.Instance;
        Assert.True(called && taken && statistic.XpStateInfo.Level >= 2 && statistic.TotalScore > 4000);
        Assert.All(Units.AliveArenaUnits, u => Assert.Equal(ArenaUnitType.Crate, u.Type));
        // With the axes released, barrels are asserted to appear within 300 frames; before that,
        // only crates were alive.
        InGame.Run(Axes(1, "Aim", default) + Axes(1, "Move", default) + "frames 300");
        Assert.Contains(Units.AliveArenaUnits, u => u.Type == ArenaUnitType.Barrel);

        // Death; a press during the count-up completes it, the next restarts.
        var result = WaitFinished();
        // Formatted as the result screen shows it, so 12345 becomes "12,345".
        var total = "\"" + statistic.TotalScore.ToString("#,0", CultureInfo.InvariantCulture) + "\"";
        Assert.Contains("P1 menu Result sel Restart", result);
        // While counting up, the screen shows the new high score but not yet the "Total score"
        // row.
        Assert.Contains("\"New high score!\" " + total, result);
        Assert.DoesNotContain("\"Total score\" " + total, result);
        Assert.Contains("music result_badge", result);
        var zombies = result.Split('\n').First(l => l.StartsWith("zombies"));
        // The click finishes the count-up; the zombies line must stay the same.
        result = InGame.Run(Click + "show");
        Assert.Contains("\"Total score\" " + total, result);
        Assert.Contains(zombies, result);
        Assert.Equal(statistic.TotalScore, SaveTools.GetInt(PrefsKey.Stats_HiscoreSurvival, 0));
        // B, then a click, restarts into Prepare.
        Assert.Contains("state Prepare", InGame.Run("wand 1 press B\nframes 2\n" + Click + "show"));

        // A lower score is no new high score.
        result = InGame.Run(Arm) + WaitFinished();
        // The same score again does not beat the saved one, so failed music plays.
        Assert.DoesNotContain("New high score!", result);
        Assert.Contains("music result_failed", result);
        Assert.Contains("P1 menu Main sel Play", InGame.Run("frames 300\n" + Down + Click + "show"));
    }

    [Fact]
    public void AZombieFromAnyAngleEndsWithinItsReachAndHitsTheHero()
    {
        Survival();
        ZombiesWavesManager.Instance.Pause();
        InGame.Run(Axes(1, "Move", new Vector2(-1, 0.3f)) + "frames 7\n" + Axes(1, "Move", default) + "frames 1");
        var system = SystemsManager.Instance.ZombiesSystem;
        for (int i = 0; i < 40; i++)
        {
            // Each angle starts from no zombies and a hero at full health.
            ZombiesManager.Instance.KillAll();
            InGame.Run("frames 3");
            Hero.HeroStateInfo.Health = 100;
            // 40 angles, PI/20 (9 degrees) apart, each at 2.5 units; i=10 places the zombie at 90
            // degrees.
            var position = Hero.Position + MathTools.Rotate(Vector2.right, i * Mathf.PI / 20) * 2.5f;
            ZombiesManager.Instance.Spawn(0, 1);
            system.GetDataArraysUnsafe(out ZombieArrayData zombies);
            system.ChangeEntityPosition(new Entity(zombies.count - 1), ref position);
            // Every zombie must land a hit within 150 frames.
            InGame.Run("frames 150");
            Assert.True(Hero.HeroStateInfo.Health < 100, $"the zombie from angle {i} never hit");
        }
    }

    [Fact]
    public void TwoPlayersHeroControl()
    {
        InGame.Start("--seed", "1");
        // Picks the two-player mode, then moves the two heroes apart with different stick inputs.
        InGame.Run("frames 600\n" + Click + "frames 30\n" + Down + Down + Click + "frames 10\n" + Click + "frames 30\n" +
                   Axes(1, "Move", new Vector2(1, 2)) + Axes(2, "Move", new Vector2(1, 0.5f)) + "frames 30\n" + Axes(1, "Move", default) + Axes(2, "Move", default));
        var other = HeroesManager.Instance.GetHero(1);
        Assert.Equal((GameState.Started, WeaponType.Shotgun), (Game.CurrentGameState, other.GetWeapon().Type));

        // Both aim right; a zombie lies near hero 0's aim line alone, so only hero 0's aim turns to it.
        SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
        // The zombie lies 20 degrees off the shared aim line at 8 units; only hero 0's aim is
        // asserted to turn, ending near 22.5 degrees.
        zombies.positions[0] = Hero.Position + MathTools.Rotate(Vector2.right, -20 * Mathf.Deg2Rad) * 8;
        InGame.Run("axis AimHorizontal1 1\naxis AimHorizontal2 1\nframes 1\n");
        Assert.InRange(Vector2.SignedAngle(Vector2.right, Hero.AimDirection), 22.3f, 22.7f);
        Assert.InRange(Vector2.SignedAngle(Vector2.right, other.AimDirection), -0.2f, 0.2f);
        InGame.Run("axis AimHorizontal1 0\nframes 1");

        // The mouse at 1900,540 keeps hero 0's aim to the right while player 2's stick turns left;
        // both must fire at least once.
        InGame.Run("mouse 1900 540\nhold Shoot1 on\naxis AimHorizontal2 -1\nframes 30");
        Assert.True(Hero.AimDirection.x > 0.8f && other.AimDirection.x < -0.8f && Hero.GetWeapon().Ammo < 12 && other.GetWeapon().Ammo < 6);
        InGame.Run("hold Shoot1 off\naxis AimHorizontal2 0\npress Reload1\npress Reload2\nframes 1");
        Assert.True(Hero.GetWeapon().IsReloading && other.GetWeapon().IsReloading);
        InGame.Run("press Melee1\npress Melee2\nframes 1");
        Assert.Equal((HeroAction.Melee, HeroAction.Melee), (Hero.CurrentAction, other.CurrentAction));
        InGame.Run("axis MoveHorizontal1 -1\naxis MoveHorizontal2 1\nframes 1200");
        // After 1200 frames moving apart, the heroes are asserted to end 99 to 100.5 units apart.
        Assert.InRange((other.Position - Hero.Position).magnitude, 99f, 100.5f);

        var xp = GameStatisticManager.Instance.XpStateInfo;
        xp.AddXp(100, true);
        // One player's ShowPerks opens the Perks menu for both players, and Perks then reads 0.
        var show = InGame.Run("press ShowPerks2\nframes 2\nshow");
        Assert.True(show.Contains("P1 menu Perks") && show.Contains("P2 menu Perks") && xp.Perks == 0);
    }

    [Fact]
    public void ArenaUnits()
    {
        InGame.Start("--seed", "1");
        InGame.Run("frames 600");
        Units.Resume();
        // Three cars are requested, but only two are alive 10 frames later.
        for (int i = 0; i < 3; i++) Units.Instantiate(ArenaUnitType.Car);
        InGame.Run("frames 10");
        Assert.Equal(2, UnitsCount);
        Units.SetWaveName("Chaos");
        Units.FissuresPerSpawn = 2;
        Units.AddHpMultiplier(1);
        HexManager.Instance.GetHexesDataArraysUnsafe(out var hexes);
        // A cell counts as fissure once its height is at or below -0.3.
        Func<int> fissureCells = () => Enumerable.Range(0, hexes.heights.Length).Count(i => hexes.heights[i] <= -0.3f);
        InGame.Run("frames 580");
        // 580 frames in, there are three units and no fissure yet; within 20 more frames one to 18
        // cells have sunk.
        Assert.Equal((3, 0), (UnitsCount, fissureCells()));
        InGame.Run("frames 20");
        Assert.InRange(fissureCells(), 1, 18);
        InGame.Run("frames 3000");
        Assert.Equal(5, UnitsCount);

        // The uncounted direct spawn's destroy lowers the total: one more wave unit.
        var crate = Units.Instantiate(ArenaUnitType.Crate, new Vector2(3, 4));
        Assert.Equal((new Vector2(3, 4), 6), (crate.transform.localPosition.XZ(), UnitsCount));
        crate.TakeDamage(59);
        var alive = crate.IsAlive;
        crate.TakeDamage(1);
        InGame.Run("frames 60");
        Assert.Equal((true, false, 6), (alive, crate.IsAlive, UnitsCount));

        Units.Pause();
        Units.KillUnits = true;
        // After 12 frames all five are still alive; after 300 they are gone and KillUnits has
        // reset to false.
        InGame.Run("frames 12");
        Assert.Equal(5, UnitsCount);
        InGame.Run("frames 300");
        Assert.Equal((0, false), (UnitsCount, Units.KillUnits));
        Units.Resume();
        Units.Instantiate(ArenaUnitType.Car);
        InGame.Run("frames 10");
        // A car instantiated straight after Resume is not alive 10 frames later.
        Assert.DoesNotContain(Units.AliveArenaUnits, u => u.Type == ArenaUnitType.Car);
    }

    [Fact]
    public void StatesAndModeChangeOnlyWhereGuardsAllow()
    {
        Survival(false);
        // In Prepare, a mode change and a Finished then None sequence are all asserted to leave
        // Prepare and Survival unchanged.
        Game.CurrentGameMode = ModeType.Td;
        Game.CurrentGameState = GameState.Finished;
        Game.CurrentGameState = GameState.None;
        Assert.Equal((GameState.Prepare, ModeType.Survival), (Game.CurrentGameState, Game.CurrentGameMode));
        Game.CurrentGameState = GameState.Started;
        Game.CurrentGameState = GameState.Finished;
        // Once Finished, setting Started again has no effect.
        Game.CurrentGameState = GameState.Started;
        Assert.Equal(GameState.Finished, Game.CurrentGameState);
        Game.CurrentGameState = GameState.Menu;
        var crate = Units.Instantiate(ArenaUnitType.Crate, new Vector2(5, 5));
        // A repeated Menu keeps the crate, while moving on to Prepare clears it.
        Game.CurrentGameState = GameState.Menu;
        Assert.True(crate.IsAlive);
        Game.CurrentGameState = GameState.Prepare;
        Assert.False(crate.IsAlive);
    }

    [Theory]
    [InlineData("1,1,2", "1,1,2", "0.25,0.5,1")]
    [InlineData("0,3", "1,3", "0.25,1")]
    public void WavesConfigRebuildsCumulativeProbabilities(string weights, string used, string probabilities)
    {
        var config = new ArenaUnitsWavesConfig();
        // Builds one wave of crates with the given weights. OnBeforeSerialize then rebuilds them:
        // "0,3" becomes weights 1 and 3, total 4, giving cumulative 0.25 and 1.
        JsonUtility.FromJsonOverwrite("{waves:[{weights:[" + string.Join(",", weights.Split(',').Select(w => $"{{type:'Crate',weight:{w}}}")) + "]}]}", config);
        config.OnBeforeSerialize();
        var infos = config.Waves[0].Weights;
        Assert.Equal((used, probabilities), (string.Join(",", infos.Select(w => w.Weight)), string.Join(",", infos.Select(w => w.Probability))));
    }

    [Fact]
    public void AimPriorityEmptySlotGroupClampAndFissure()
    {
        Survival();
        // A hero placed directly at x=90 with movement enabled is asserted to stay at (90,0),
        // idle, under player 2's input.
        var idle = HeroesManager.Instance.InstantiateHero(1, new Vector2(90, 0));
        idle.MovingEnabled = true;
        // While firing, the aim stick pointing left wins over the mouse; once the stick is
        // released, aim returns to the mouse on the right.
        InGame.Run("mouse 1900 540\nhold Shoot1 on\naxis AimHorizontal1 -1\nframes 2");
        Assert.True(Hero.AimDirection.x < -0.9f);
        InGame.Run("axis AimHorizontal1 0\nframes 2");
        Assert.True(Hero.AimDirection.x > 0.9f);
        InGame.Run("hold Shoot1 off\naxis MoveHorizontal2 1\npress Melee2\naxis MoveHorizontal1 -1\nframes 600");
        Assert.Equal((90f, 0f, HeroAction.Idle), (idle.Position.x, idle.Position.y, idle.CurrentAction));
        // Moving left for 600 frames ends with hero 0 at x near -10.
        Assert.InRange(Hero.Position.x, -10.1f, -9.9f);

        // A fissure kills.
        HexManager.Instance.CreateFissure(Hero.Position, true);
        // The hero is still alive 60 frames after the fissure opens, and dead by frame 100, which
        // also finishes the round.
        InGame.Run("frames 60");
        Assert.True(Hero.IsAlive);
        InGame.Run("frames 40");
        Assert.Equal((false, GameState.Finished), (Hero.IsAlive, Game.CurrentGameState));
    }

    [Theory]
    [InlineData(5, 8, 5)]
    [InlineData(20, 8, 22.5)]
    [InlineData(-20, 8, -22.5)]
    [InlineData(5, 14, 0)]
    public void AimAssistTurnsTowardsAZombieNearTheAimLine(float zombieAngle, float distance, float aimAngle)
    {
        Survival();
        SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
        // Within 8 units the asserted aim is 5 degrees for a zombie 5 off and 22.5 for 20 off. At
        // 14 units the aim stays at 0.
        zombies.positions[0] = Hero.Position + MathTools.Rotate(Vector2.right, -zombieAngle * Mathf.Deg2Rad) * distance;
        InGame.Run("axis AimHorizontal1 1\nframes 1");
        Assert.InRange(Vector2.SignedAngle(Vector2.right, Hero.AimDirection), aimAngle - 0.2f, aimAngle + 0.2f);
    }

    [Fact]
    public void ProjectileFirstStepsZeroAndHitsFleshFirst()
    {
        InGame.Start();
        InGame.Run("frames 600");
        var log = "";
        // The move delegate marks the projectile Collided against the zombie and unit layers, and
        // destroy marks it Destroyed.
        var data = new ProjectileEntityData
        {
            duration = 1,
            move = (ref ProjectileArrayData p, int i, float dt) => (log, p.states[i], p.hitsLayers[i]) = (log + $"move {dt} ", ProjectileState.Collided, CollisionLayer.Zombie | CollisionLayer.Unit),
            hitFlesh = (ref ProjectileArrayData p, int i) => log += "flesh ",
            hitObstacle = (ref ProjectileArrayData p, int i) => log += "obstacle ",
            destroy = (ref ProjectileArrayData p, int i) => p.states[i] = ProjectileState.Destroyed,
        };
        var system = SystemsManager.Instance.ProjectilesSystem;
        system.CreateEntity(new Entity(0), ref data);
        InGame.Run("frames 1");
        system.GetDataArraysUnsafe(out ProjectileArrayData left);
        // The first move gets a time step of 0, only the flesh handler runs, and the projectile is
        // removed within the frame.
        Assert.Equal(("move 0 flesh ", 0), (log, left.count));
    }

    [Fact]
    public void DestroyMovesTheLastHeroIntoTheFreedSlot()
    {
        var system = new HeroesSystem();
        // Room for four heroes, with three created at positions (0,0), (1,1) and (2,2).
        system.OnCreateManager(4);
        for (int i = 0; i < 3; i++)
        {
            var go = new GameObject("Hero");
            var hero = new HeroEntityData { position = new Vector2(i, i), hero = go.AddComponent<HeroController>(), transform = go.transform };
            system.CreateEntity(new Entity(i), ref hero);
        }
        system.GetDataArraysUnsafe(out HeroArrayData data);
        var last = data.heroes[2];
        system.DestroyEntity(new Entity(0));
        system.GetDataArraysUnsafe(out data);
        // Removing slot 0 moves the last hero's controller, transform and position into it, and
        // the count drops to 2.
        Assert.Equal((2, last, last.transform, new Vector2(2, 2)), (data.count, data.heroes[0], data.transforms[0], data.positions[0]));
    }

    [Theory]
    [InlineData(-1, -1, "result_badge", true)]
    [InlineData(-1, 0, "result_finished", true)]
    [InlineData(0, -1, "result_failed", false)]
    public void NewHighScoreAndBadgeOnlyAboveTheSaved(int scoreOffset, int wavesOffset, string music, bool newHighScore)
    {
        Survival();
        Hero.Kill();
        InGame.Run("frames 2");
        // An offset of -1 puts the saved score or waves below this round's. A saved score below
        // gives a new high score; saved waves of -1 as well give the badge music.
        SaveTools.SetInt(PrefsKey.Stats_HiscoreSurvival, GameStatisticManager.Instance.TotalScore + scoreOffset);
        SaveTools.SetInt(PrefsKey.Stats_WavesSurvival, wavesOffset);
        var badgeField = typeof(ResultMenuHandler).GetField("badgeIcon", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        foreach (var result in UnityEngine.Object.FindObjectsOfType<ResultMenuHandler>())
        {
            // A badge row may have no value field.
            var badge = badgeField.GetValue(result);
            // The badge is set back with SetValue after the change, since GetValue returns a
            // separate boxed copy when its type is a struct.
            badge.GetType().GetField("value2").SetValue(badge, null);
            badgeField.SetValue(result, badge);
            // Each result handler is activated again, so it rereads the saved values that were
            // just changed.
            result.OnMenuActivated();
        }
        var show = InGame.Run("frames 2\nshow");
        Assert.Equal((true, newHighScore), (show.Contains("music " + music), show.Contains("New high score!")));
        var log = new System.IO.StringWriter();
        var console = Console.Out;
        // Console output during the count-up is captured, to check that no exception text is
        // printed.
        Console.SetOut(log);
        show = InGame.Run("frames 600\nshow");
        Console.SetOut(console);
        Assert.Contains("\"Total score\" \"" + GameStatisticManager.Instance.TotalScore.ToString("#,0", CultureInfo.InvariantCulture) + "\"", show);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Theory]
    [InlineData("{}", 90061, "01:01:01:01")]
    [InlineData("{days:false}", 90061, "25:01:01")]
    [InlineData("{days:false,hours:false,minutes:false}", 75, "75")]
    public void TimeTextWrapsFieldsBelowALargerOne(string fields, int seconds, string text)
    {
        var time = new GameObject("Time", typeof(TextMeshProUGUI)).AddComponent<TimeTextWrapperComponent>();
        // The JSON switches off larger fields. 90061 seconds is 1 day, 1 hour, 1 minute and 1
        // second, so without days it shows 25 hours; with only seconds left it shows 75.
        JsonUtility.FromJsonOverwrite(fields, time);
        time.Value = seconds;
        Assert.Equal(text, time.Text.text);
    }
}

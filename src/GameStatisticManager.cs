/*
 * The Add methods feed the counters during a round, and gameTime grows in every unpaused frame.
 * The score properties combine these counters with ZombiesWavesManager's wave count whenever they
 * are read. SaveStatistic adds the round's totals to the saved sums and stores bests only when
 * they are higher, so calling it twice adds the totals twice; Reset clears the counters for the
 * next round.
 */
using CustomAttributes;
using UnityEngine;

/// <summary>Counts a round's results, turns them into the result menu's scores and saves the statistics.</summary>
public class GameStatisticManager : SceneSingletonBehaviour<GameStatisticManager>
{
    [Header("Config")]
    [SerializeField] private GameStatisticConfig config;

    [Header("Dev")]
    [SerializeField, ReadOnly] private bool paused = true;

    private XpStateInfo xpStateInfo;
    private ModeType gameMode;
    private float gameTime;
    private int shots;
    private int hits;
    private int kills;
    private int healthBoxes;
    private int perksUsed;
    private int turretSpawns;
    private int revives;

    protected override void Init()
    {
        // Built once from the level thresholds; Reset only clears it.
        xpStateInfo = new XpStateInfo(config.LevelThresholds);
        Reset();
    }

    public XpStateInfo XpStateInfo => xpStateInfo;
    public ModeType GameMode { set { gameMode = value; } }
    /// <summary>
    /// Whole seconds, rounded down, used for both score and saves.
    /// </summary>
    public int GameTime => Mathf.FloorToInt(gameTime);
    /// <summary>
    /// Zero when there are no shots, and capped at 1 if hits exceed shots. Example: 7 hits from 10
    /// shots gives 0.7, so AccuracyScore is 70 x ScorePerAccuracyPercent.
    /// </summary>
    public float Accuracy => shots > 0 ? Mathf.Clamp01((float)hits / shots) : 0;
    public float DistanceMoved { get; set; }

    public int WavesScore => ZombiesWavesManager.Instance.ClampedPassedWavesCount * config.ScorePerWave;
    public int LevelScore => xpStateInfo.Level * config.ScorePerLevel;
    public int GameTimeScore => GameTime * config.ScorePerSecond;
    public int AccuracyScore => Mathf.FloorToInt(Accuracy * 100) * config.ScorePerAccuracyPercent;
    /// <summary>
    /// Example: 1234 xp at 0.5 per xp gives 617.
    /// </summary>
    public int XpScore => Mathf.FloorToInt(xpStateInfo.Xp * config.ScorePerXp);
    public int TotalScore => WavesScore + LevelScore + GameTimeScore + AccuracyScore + XpScore;

    public void AddKill(float xp)
    {
        kills++;
        xpStateInfo.AddXp(xp, false);
    }

    public void AddShots(int count) => shots += count;

    public void AddHits(int count) => hits += count;

    public void AddHealthBoxes(int count) => healthBoxes += count;

    public void AddUsingPerks(PerkType type, int count) => perksUsed += count;

    public void AddTurretSpawns(int count) => turretSpawns += count;

    public void AddRevives(int count) => revives += count;

    public void Pause() => paused = true;

    public void Resume() => paused = false;

    public void Reset()
    {
        xpStateInfo.Reset();
        // DistanceMoved is written from outside and cleared here along with the counters.
        gameTime = DistanceMoved = 0;
        shots = hits = kills = healthBoxes = perksUsed = turretSpawns = revives = 0;
    }

    public void SaveStatistic()
    {
        // AddInt adds to the saved sum kept across rounds.
        SaveTools.AddInt(PrefsKey.Stats_TotalTime, GameTime);
        SaveTools.AddInt(PrefsKey.Stats_Travelled, Mathf.RoundToInt(DistanceMoved));
        SaveTools.AddInt(PrefsKey.Stats_ZombieKills, kills);
        SaveTools.AddInt(PrefsKey.Stats_HealthBoxes, healthBoxes);
        SaveTools.AddInt(PrefsKey.Stats_PerksUsage, perksUsed);
        SaveTools.AddInt(PrefsKey.Stats_TurretSpawns, turretSpawns);
        SaveTools.AddInt(PrefsKey.Stats_Revives, revives);
        SetIntIfGreater(PrefsKey.Stats_BestTime, GameTime);
        SetIntIfGreater(PrefsKey.Stats_MaxLevel, xpStateInfo.Level);
        // High score and best wave count are kept per game mode, so GameMode must be set before
        // saving.
        SetIntIfGreater(SaveTools.HiscoreToPrefsKey(gameMode), TotalScore);
        SetIntIfGreater(SaveTools.WavesToPrefsKey(gameMode), ZombiesWavesManager.Instance.ClampedPassedWavesCount);
        SaveTools.Save();
    }

    private static void SetIntIfGreater(PrefsKey key, int value)
    {
        if (value > SaveTools.GetInt(key, 0))
        {
            SaveTools.SetInt(key, value);
        }
    }

    private void Update()
    {
        if (!paused)
        {
            // Counts only unpaused time, scaled by Time.deltaTime.
            gameTime += Time.deltaTime;
        }
    }
}

/*
 * Runs zombie waves for the chosen mode. The GameMode setter picks a serialized config and resets
 * progress, and StarAutoWave starts wave 0. Once Resume has cleared paused, Update feeds SpawnNext
 * one zombie per SpawnInterval of game time. A wave ends when nothing is left to spawn and
 * ZombiesManager counts no live zombies. After DelayBetweenWaves the next index starts, even past
 * the last defined wave.
 */
using System.Linq;
using UnityEngine;

/// <summary>Runs the mode's zombie waves: each is cleared when all its zombies are dead, then the next follows.</summary>
public class ZombiesWavesManager : SceneSingletonBehaviour<ZombiesWavesManager>
{
    [Header("Waves configs")]
    [SerializeField]
    private ZombiesWavesConfig survivalWavesConfig;
    [SerializeField]
    private ZombiesWavesConfig tdWavesConfig;
    [SerializeField]
    private ZombiesWavesConfig coopWavesConfig;

    [Header("Dev"), SerializeField, CustomAttributes.ReadOnly]
    private bool paused = true;

    private ZombiesWavesConfig config;
    private bool autoWave;
    private bool waveRunning;
    private int waveIndex;
    private int passedWaves;
    private int[] zombiesToSpawn = new int[0];
    private int rhinosToSpawn;
    private float hpMultiplier = 1f;
    private float spawnTime;
    private float delayTime;

    protected override void Init()
    {
        GameMode = ModeType.Survival;
    }

    /// <summary>Waves cleared in this round, at most the number defined for the mode.</summary>
    public int ClampedPassedWavesCount => config != null ? Mathf.Min(passedWaves, config.Waves.Length) : 0;

    /// <summary>Number of the running wave, from 1; 0 before the first.</summary>
    public int CurrentWave => autoWave ? waveIndex + 1 : 0;

    public ModeType GameMode
    {
        set
        {
            // Any value other than Td or Coop, Survival included, selects the survival config, and
            // the switch then clears all wave progress.
            config = value == ModeType.Td ? tdWavesConfig : value == ModeType.Coop ? coopWavesConfig : survivalWavesConfig;
            Reset();
        }
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void Reset()
    {
        autoWave = false;
        waveRunning = false;
        waveIndex = 0;
        passedWaves = 0;
        zombiesToSpawn = new int[0];
        rhinosToSpawn = 0;
    }

    public void StarAutoWave()
    {
        Reset();
        // With no waves, autoWave stays false, so Update does nothing until a mode with waves is
        // started.
        if (config == null || config.Waves == null || config.Waves.Length == 0)
        {
            Debug.LogWarning("No zombies waves for this mode");
            return;
        }
        autoWave = true;
        ArenaUnitsManager.Instance.HpMultiplier = 1f;
        StartWave(0);
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // Time.deltaTime is 0 while the time scale is 0, so a frozen game freezes both the spawn
        // timer and the delay between waves.
        if (paused || !autoWave || deltaTime == 0)
        {
            return;
        }
        if (!waveRunning)
        {
            delayTime -= deltaTime;
            if (delayTime <= 0)
            {
                StartWave(waveIndex + 1);
            }
            return;
        }
        ZombiesWaveInfo wave = CurrentWaveInfo;
        spawnTime += deltaTime;
        // Spawns as many as the built-up time allows and carries the rest: with SpawnInterval 0.5
        // and 1.2 s built up, two spawn and 0.2 remains. SpawnNext returning false ends the loop
        // once nothing is left, so an interval of 0 cannot loop forever.
        while (spawnTime >= wave.SpawnInterval && SpawnNext())
        {
            spawnTime -= wave.SpawnInterval;
        }
        if (LeftToSpawn == 0 && ZombiesManager.Instance.AliveZombiesCount == 0)
        {
            waveRunning = false;
            passedWaves++;
            delayTime = config.DelayBetweenWaves;
        }
    }

    private ZombiesWaveInfo CurrentWaveInfo => config.Waves[Mathf.Min(waveIndex, config.Waves.Length - 1)];

    private int LeftToSpawn => rhinosToSpawn + zombiesToSpawn.Sum();

    /// <summary>Sets up and announces the wave; waves past the last defined one repeat it with more health.</summary>
    private void StartWave(int index)
    {
        waveIndex = index;
        waveRunning = true;
        ZombiesWaveInfo wave = CurrentWaveInfo;
        // The extra term is 0 up to the last defined wave. With 5 waves, index 6, HpMultiplier 2
        // and ExtraWaveHpMultiplier 0.5, the result is 2 + 2 × 0.5 = 3.
        hpMultiplier = wave.HpMultiplier + Mathf.Max(0, index - (config.Waves.Length - 1)) * config.ExtraWaveHpMultiplier;
        // Cloned because SpawnNext decrements these counts, and the config's array must stay
        // intact for later waves and rounds.
        zombiesToSpawn = (int[])wave.ZombiesCounts.Clone();
        rhinosToSpawn = wave.RhinosCount;
        spawnTime = wave.SpawnInterval;

        ArenaUnitsManager arenaUnits = ArenaUnitsManager.Instance;
        arenaUnits.SetWaveName(wave.Name);
        arenaUnits.FissuresPerSpawn = wave.FissuresPerSpawn;
        arenaUnits.AddHpMultiplier(wave.UnitsHpMultiplierAdd);
        foreach (ArenaUnitType type in wave.RequestedUnits)
        {
            arenaUnits.Instantiate(type);
        }

        AnnouncerManager.Instance.Add(new AnnouncementInfo(true, "ANNOUNCER_NEW_WAVE", config.NewWaveAudioClips));
    }

    /// <summary>Spawns the next zombie, the kinds in turn and the rhinos last; false when none is left.</summary>
    private bool SpawnNext()
    {
        int left = LeftToSpawn;
        if (left == 0)
        {
            return false;
        }
        for (int i = 0; i < zombiesToSpawn.Length; i++)
        {
            // Shifting the start by the count left rotates the kinds. Counts [2, 1, 0] give left 3
            // → kind 0, then left 2 → kind 2 is empty so kind 0, then left 1 → kind 1. With an
            // empty array the loop never runs, so % is never taken by 0.
            int kind = (left + i) % zombiesToSpawn.Length;
            if (zombiesToSpawn[kind] > 0)
            {
                zombiesToSpawn[kind]--;
                ZombiesManager.Instance.Spawn(kind, hpMultiplier);
                return true;
            }
        }
        // Reached only when every zombie count is 0, so whatever is left is rhinos.
        rhinosToSpawn--;
        ZombiesManager.Instance.SpawnRhino(hpMultiplier);
        return true;
    }
}

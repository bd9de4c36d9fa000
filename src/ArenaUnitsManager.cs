/*
 * Spawns pooled arena units and runs their wave, fissure and kill timers. Each unpaused frame with
 * non-zero delta time advances the fissure timer, may spawn one weighted random unit from the
 * current wave, and serves queued spawn requests; while kill mode is on, that work stops and alive
 * units are killed one by one. GameMode picks the wave config and resets state, then SetWaveName
 * selects the weights that drive spawning. Per-type counts cap each type at its MaxCount, and a
 * total count caps wave spawns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ArenaUnitsManager : SceneSingletonBehaviour<ArenaUnitsManager>
{
    [Header("Units prefabs")]
    [SerializeField]
    private List<BaseArenaUnitController> unitsPrefabs;
    
    [Header("Spawn settings")]
    [SerializeField]
    private int maxSpawnedUnits = 1;
    
    [SerializeField]
    private int maxUnitsToSpawn = 1;
    
    [SerializeField]
    private float spawnCooldown = 1.0f;
    
    [Header("Waves configs")]
    [SerializeField]
    private ArenaUnitsWavesConfig survivalWaveConfig;
    
    [SerializeField]
    private ArenaUnitsWavesConfig tdWaveConfig;
    
    [SerializeField]
    private ArenaUnitsWavesConfig coopWaveConfig;
    
    [Header("Pool settings")]
    [SerializeField]
    private int unitsPoolsInitialSize = 1;
    
    [Header("Fissure config")]
    [SerializeField]
    private float fissureCooldown = Single.MaxValue;
    
    [Header("Kill unit time")]
    [SerializeField]
    private float minKillUnitCooldownDuration = 1.0f;
    
    [SerializeField]
    private float maxKillUnitCooldownDuration = 1.0f;
    
    [Header("Tags")]
    [SerializeField, CustomAttributes.TagAsString]
    private string unitsRootTag = "";
    
    [Header("Dev"), SerializeField, CustomAttributes.ReadOnly]
    private bool paused = true;

    private Dictionary<ArenaUnitType, Pool<BaseArenaUnitController>> unitsPool =
        new Dictionary<ArenaUnitType, Pool<BaseArenaUnitController>>();
    
    /// <summary>
    /// Per-type spawn counts checked against each prefab's MaxCount; Destroy does not lower them,
    /// only Reset and Clean zero them.
    /// </summary>
    private Dictionary<ArenaUnitType, int> spawnedUnits = new Dictionary<ArenaUnitType, int>();
    private Dictionary<ArenaUnitType, int> unitsToSpawn = new Dictionary<ArenaUnitType, int>();
    private List<ArenaUnitType> unitsKeyList = new List<ArenaUnitType>();
    
    private Transform unitsRootTransform;
    /// <summary>
    /// Incremented by the random-position Spawn and decremented by Destroy; UpdateWave only spawns
    /// while it is below maxSpawnedUnits.
    /// </summary>
    private int spawnedUnitsCount;
    private float currentSpawnCooldown;
    private float currentFissureCooldown;
    private int fissuresPerSpawn;
    private bool killUnits;
    private float killUnitCooldownTime;
    private float hpMultiplier = 1.0f;
    private ArenaUnitsWavesConfig config;
    private ArenaUnitsWaveInfo.WeightInfo[] waveWeights;
    
    protected override void Init()
    {
        unitsRootTransform = GameObject.FindGameObjectWithTag(unitsRootTag).transform;
        foreach (BaseArenaUnitController unitPrefab in unitsPrefabs)
        {
            spawnedUnits[unitPrefab.Type] = 0;
            unitsToSpawn[unitPrefab.Type] = 0;
            unitsKeyList.Add(unitPrefab.Type);
            // The four delegates create a unit under the root and call its Init, destroy it,
            // activate it and deactivate it.
            unitsPool[unitPrefab.Type] = new Pool<BaseArenaUnitController>(
                unitsPoolsInitialSize,
                () =>
                {
                    var unit = Instantiate(unitPrefab, unitsRootTransform);
                    unit.Init();
                    return unit;
                },
                (value) => Destroy(value.gameObject),
                (value) => value.gameObject.SetActive(true),
                (value) => value.gameObject.SetActive(false));
        }
        // Selecting a mode also resets, so the manager starts with the survival config and no wave
        // selected.
        GameMode = ModeType.Survival;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // A zero delta, such as with a time scale of 0, skips both kill mode and spawning.
        if (deltaTime != 0.0f)
        {
            if (KillUnits)
            {
                killUnitCooldownTime -= deltaTime;
                // The first kill comes on the first frame after KillUnits is set, since the setter
                // zeroes the timer; later kills wait a random delay between the min and max
                // durations.
                if (killUnitCooldownTime <= 0.0f)
                {
                    BaseArenaUnitController unit = SceneSingletonBehaviour<ArenaUnitsManager>.Instance.AliveArenaUnits.FirstOrDefault();
                    if (unit == null)
                    {
                        // Kill mode switches itself off once no alive unit is left.
                        KillUnits = false;
                    }
                    else
                    {
                        killUnitCooldownTime = Random.Range(minKillUnitCooldownDuration, maxKillUnitCooldownDuration);
                        unit.Kill();
                    }
                }
            }
            else if (!paused)
            {
                UpdateFissure(deltaTime);
                UpdateWave(deltaTime);
                UpdateUnitsToSpawn();
            }
        }
    }
    
    public int FissuresPerSpawn
    {
        set => fissuresPerSpawn = value;
        get => fissuresPerSpawn;
    }

    public float HpMultiplier
    {
        set => hpMultiplier = value;
        get => hpMultiplier;
    }
    
    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void AddHpMultiplier(float multiplier)
    {
        hpMultiplier += multiplier;
    }

    public void Instantiate(ArenaUnitType type)
    {
        // Queues a forced spawn, capped per type: with maxUnitsToSpawn 1, two calls leave 1
        // pending. Queued spawns ignore spawnCooldown and maxSpawnedUnits but still need MaxCount
        // room and a free position.
        unitsToSpawn[type] = Mathf.Min(unitsToSpawn[type] + 1, maxUnitsToSpawn);
    }

    public BaseArenaUnitController Instantiate(ArenaUnitType type, Vector2 position)
    {
        // Spawns at once at the given position, even while paused, without the MaxCount check and
        // without touching either spawn counter.
        return Spawn(type, position);
    }
    
    public void Destroy(BaseArenaUnitController unit)
    {
        unit.PrepareToFinish();
        unitsPool[unit.Type].Release(unit);
        spawnedUnitsCount--;
    }
    
    public ModeType GameMode
    {
        set
        {
            // A mode with no case keeps the previous config but still resets.
            switch (value)
            {
                case ModeType.Survival:
                {
                    config = survivalWaveConfig;
                    break;
                }
                case ModeType.Td:
                {
                    config = tdWaveConfig;
                    break;
                }
                case ModeType.Coop:
                {
                    config = coopWaveConfig;
                    break;
                }
            }
            Reset();
        }
    }
    
    public void SetWaveName(string waveName)
    {
        int waveIndex = Array.FindIndex(config.Waves, (value) => value.Name == waveName);
        // An unknown name clears the weights, which stops wave spawning until a valid wave is set.
        if (waveIndex >= 0) {
            waveWeights = config.Waves[waveIndex].Weights;
        } else {
            Debug.LogWarning("Can not find wave with name " + waveName);
            waveWeights = null;
        }
    }
    
    public void Reset()
    {
        RemoveAllUnits();
        waveWeights = null;
        foreach (ArenaUnitType key in unitsKeyList) {
            spawnedUnits[key] = 0;
        }
        foreach (ArenaUnitType key in unitsKeyList) {
            unitsToSpawn[key] = 0;
        }
        currentSpawnCooldown = 0.0f;
        currentFissureCooldown = 0.0f;
        fissuresPerSpawn = 0;
    }
    
    /// <summary>
    /// Unlike Reset, this only zeroes per-type counts and calls Hide on each pooled unit from the
    /// last index down; the total count, pending spawns and timers are kept.
    /// </summary>
    public void Clean()
    {
        foreach (ArenaUnitType key in unitsKeyList) {
            spawnedUnits[key] = 0;
        }
        foreach (KeyValuePair<ArenaUnitType, Pool<BaseArenaUnitController>> pool in unitsPool)
        {
            if (pool.Value.Count > 0)
            {
                for (int i = pool.Value.Count - 1; i >= 0; --i) {
                    pool.Value[i].Hide();
                }
            }
        }
    }
    
    public void RemoveAllUnits()
    {
        foreach (KeyValuePair<ArenaUnitType, Pool<BaseArenaUnitController>> pool in unitsPool)
        {
            if (pool.Value.Count > 0)
            {
                for (int i = pool.Value.Count - 1; i >= 0; --i) {
                    pool.Value[i].PrepareToFinish();
                }
                // Every unit is prepared to finish before the bulk release; per-type counts are
                // left for Reset to zero.
                pool.Value.ReleaseAll();
            }
        }
        spawnedUnitsCount = 0;
    }

    public bool KillUnits
    {
        set
        {
            killUnits = value;
            killUnitCooldownTime = 0.0f;
        }
        get => killUnits;
    }

    /// <summary>
    /// Iterated lazily, types in prefab-list order and each pool from its highest index down, so
    /// FirstOrDefault stops at the first alive unit found.
    /// </summary>
    public IEnumerable<BaseArenaUnitController> AliveArenaUnits
    {
        get
        {
            for (int i = 0; i < unitsKeyList.Count; ++i)
            {
                ArenaUnitType key = unitsKeyList[i];
                for (int j = unitsPool[key].Count - 1; j >= 0; --j)
                {
                    if (unitsPool[key][j].IsAlive)
                    {
                        yield return unitsPool[key][j];
                    }
                }
            }
        }
    }

    private void UpdateFissure(float deltaTime)
    {
        currentFissureCooldown += deltaTime;
        // The field's default of float.MaxValue means fissures appear only when a smaller cooldown
        // is configured; each burst creates fissuresPerSpawn fissures at random points within -30
        // to 30 on both axes.
        if (currentFissureCooldown >= fissureCooldown)
        {
            currentFissureCooldown = 0.0f;
            for (int i = 0; i < fissuresPerSpawn; ++i) {
                SceneSingletonBehaviour<HexManager>.Instance.CreateFissure(
                    new Vector2(Random.Range(-30f, 30f), Random.Range(-30f, 30f)),
                    Random.value > 0.5f
                );
            }
        }
    }
    
    private void UpdateWave(float deltaTime)
    {
        currentSpawnCooldown += deltaTime;
        if (currentSpawnCooldown >= spawnCooldown &&
            waveWeights != null &&
            spawnedUnitsCount < maxSpawnedUnits)
        {
            // Weights hold cumulative probabilities ending at 1, so the first entry whose
            // probability reaches the random value wins: weights 1 and 3 give 0.25 and 1.0, and a
            // value of 0.4 picks the second type.
            float value = Random.value;
            BaseArenaUnitController unitController = null;
            for (int i = 0; i < waveWeights.Length; ++i)
            {
                if (value <= waveWeights[i].Probability)
                {
                    unitController = Spawn(waveWeights[i].Type);
                    break;
                }
            }
            // The cooldown resets only on success, so a failed spawn, with the type at MaxCount or
            // no free position, is retried next frame.
            if (unitController != null) {
                currentSpawnCooldown = 0.0f;
            }
        }
    }
    
    private void UpdateUnitsToSpawn()
    {
        foreach (ArenaUnitType key in unitsKeyList)
        {
            // At most one queued unit per type spawns per frame; a failed attempt stays queued.
            if (unitsToSpawn[key] > 0) {
                if (Spawn(key) != null) {
                    unitsToSpawn[key]--;
                 }
            }
        }
    }
    
    private BaseArenaUnitController Spawn(ArenaUnitType type)
    {
        BaseArenaUnitController unit = unitsPrefabs.Find((value) => value.Type == type);
        // All three checks must pass: a prefab of that type exists, its per-type count is below
        // MaxCount, and ObstaclesTools finds a position for its radius.
        if (unit && spawnedUnits[type] < unit.MaxCount && ObstaclesTools.FindPosition(out Vector2 position, unit.Radius))
        {
            spawnedUnits[type]++;
            spawnedUnitsCount++;
            BaseArenaUnitController unitController = unitsPool[type].GetNewObject();
            unitController.transform.localPosition = position.XAY(0);
            // The current hpMultiplier is passed in at spawn time, so later changes reach only
            // later spawns.
            unitController.PrepareToStart(hpMultiplier);
            return unitController;
        }
        return null;
    }

    private BaseArenaUnitController Spawn(ArenaUnitType type, Vector2 position)
    {
        BaseArenaUnitController unit = unitsPrefabs.Find((value) => value.Type == type);
        if (unit)
        {
            BaseArenaUnitController unitController = unitsPool[type].GetNewObject();
            unitController.transform.localPosition = position.XAY(0);
            unitController.PrepareToStart(hpMultiplier);
            return unitController;
        }
        return null;
    }
}

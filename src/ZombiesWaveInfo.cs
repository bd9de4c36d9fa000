using System;
using UnityEngine;

/// <summary>One wave: the zombies of each kind (ZombiesManager's prefab index) and rhinos, and the arena units.</summary>
[Serializable]
public class ZombiesWaveInfo
{
    [SerializeField]
    private string name = "";

    [SerializeField]
    private int[] zombiesCounts;

    [SerializeField]
    private int rhinosCount;

    [SerializeField]
    private float spawnInterval = 1f;

    [SerializeField]
    private float hpMultiplier = 1f;

    [Header("Arena units")]
    [SerializeField]
    private int fissuresPerSpawn;

    [SerializeField]
    private float unitsHpMultiplierAdd;

    [SerializeField]
    private ArenaUnitType[] requestedUnits;

    /// <summary>Name of the arena units' wave (ArenaUnitsWavesConfig) that runs with this one.</summary>
    public string Name => name;
    public int[] ZombiesCounts => zombiesCounts ?? Array.Empty<int>();
    public int RhinosCount => rhinosCount;
    public float SpawnInterval => spawnInterval;
    public float HpMultiplier => hpMultiplier;
    public int FissuresPerSpawn => fissuresPerSpawn;
    public float UnitsHpMultiplierAdd => unitsHpMultiplierAdd;
    public ArenaUnitType[] RequestedUnits => requestedUnits ?? Array.Empty<ArenaUnitType>();
}

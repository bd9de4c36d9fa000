/*
 * Spawns zombies and the rhino boss on the arena's rim, registers each with ZombiesSystem or
 * RhinosSystem, and later removes them again. Each controller's EntityId is its slot in its
 * system's arrays. Spawning takes the current count as the id, and Release, after a system
 * removal, reads the arrays again and gives the controller now in that slot its new id.
 * OnZombieDied only marks a death; Update does the release. spawnedZombies and deadZombies track
 * which units are out of the pools.
 */
using System.Collections.Generic;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>Pools the zombies, spawns them at the arena's edge into their systems and takes the dead out.</summary>
public class ZombiesManager : SceneSingletonBehaviour<ZombiesManager>
{
    [Header("Zombies prefabs")]
    [SerializeField]
    private BaseZombieController[] zombiesPrefabs;
    [SerializeField]
    private RhinoBossZombieController rhinoPrefab;

    [Header("Pool settings")]
    [SerializeField]
    private int zombiesPoolsInitialSize = 8;

    [Header("Freezing")]
    [SerializeField]
    private float freezingRecoverySpeed = 0.5f;

    [Header("Falling")]
    [SerializeField]
    private float fallHeight = -0.5f;

    /// <summary>
    /// One pool per zombie prefab, plus a last pool for the rhino; a controller's Kind is its pool
    /// index.
    /// </summary>
    private Pool<BaseZombieController>[] pools;
    private readonly List<BaseZombieController> spawnedZombies = new List<BaseZombieController>();
    private readonly List<BaseZombieController> deadZombies = new List<BaseZombieController>();
    /// <summary>
    /// Hashes start at 1 and grow with each spawn, so no two spawned units share one.
    /// </summary>
    private int nextHash = 1;

    /// <summary>How fast a frozen zombie's speed factor comes back to 1.</summary>
    public float FreezingRecoverySpeed => freezingRecoverySpeed;

    /// <summary>A zombie on a hex sunk below this height falls and dies.</summary>
    public float FallHeight => fallHeight;

    /// <summary>False while the heroes are hidden: zombies go for blurred positions and do not attack.</summary>
    public bool AbleSee { get; set; } = true;

    public ModeType GameMode { get; set; }

    public IEnumerable<BaseZombieController> AliveZombies
    {
        get
        {
            for (int i = spawnedZombies.Count - 1; i >= 0; i--)
            {
                if (spawnedZombies[i].IsAlive)
                {
                    yield return spawnedZombies[i];
                }
            }
        }
    }

    /// <summary>
    /// Dead zombies stay in spawnedZombies until Update releases them, so they are subtracted here.
    /// </summary>
    public int AliveZombiesCount => spawnedZombies.Count - deadZombies.Count;

    protected override void Init()
    {
        // Example: three zombie prefabs make four pools, 0 to 2 for zombies and 3 for the rhino. A
        // missing prefab gets an initial pool size of 0.
        pools = new Pool<BaseZombieController>[zombiesPrefabs.Length + 1];
        for (int i = 0; i < pools.Length; i++)
        {
            BaseZombieController prefab = i < zombiesPrefabs.Length ? zombiesPrefabs[i] : rhinoPrefab;
            // i is copied into kind so each factory lambda keeps its own index; a lambda capturing
            // the loop variable would see its final value.
            int kind = i;
            pools[i] = new Pool<BaseZombieController>(
                prefab != null ? zombiesPoolsInitialSize : 0,
                () =>
                {
                    var zombie = Instantiate(prefab, transform);
                    zombie.Kind = kind;
                    return zombie;
                },
                value => Destroy(value.gameObject),
                value => value.gameObject.SetActive(true),
                value => value.gameObject.SetActive(false));
        }
    }

    /// <summary>Dead zombies leave the systems here, outside the systems' loops.</summary>
    private void Update()
    {
        // Release ignores a zombie no longer in spawnedZombies, so one reported dead twice is
        // released once.
        for (int i = deadZombies.Count - 1; i >= 0; i--)
        {
            Release(deadZombies[i]);
        }
        deadZombies.Clear();
    }

    public void Spawn(int kind, float hpMultiplier)
    {
        // The range excludes index zombiesPrefabs.Length, so Spawn never draws from the rhino
        // pool.
        if (kind < 0 || kind >= zombiesPrefabs.Length)
        {
            return;
        }
        BaseZombieController zombie = Get(kind, hpMultiplier, out Vector2 position);
        ZombiesSystem system = SystemsManager.Instance.ZombiesSystem;
        system.GetDataArraysUnsafe(out ZombieArrayData zombies);
        // The id is the count before CreateEntity, which is the slot the new entity's appends
        // fill.
        zombie.EntityId = zombies.count;
        var data = new ZombieEntityInitData
        {
            position = position,
            heading = -position.normalized,
            radius = zombie.Config.Radius,
            preferSpeed = zombie.PreferSpeed,
            freezing = 1,
            distanceToTargetSqr = float.MaxValue,
            collisionLayer = CollisionLayer.Zombie,
            hash = nextHash++,
            damageData = Tools.defaultDamageData,
            transform = zombie.transform,
            zombie = zombie
        };
        system.CreateEntity(new Entity(zombie.EntityId), ref data);
    }

    public void SpawnRhino(float hpMultiplier)
    {
        if (rhinoPrefab == null)
        {
            return;
        }
        var rhino = (RhinoBossZombieController)Get(zombiesPrefabs.Length, hpMultiplier, out Vector2 position);
        RhinosSystem system = SystemsManager.Instance.RhinosSystem;
        system.GetDataArraysUnsafe(out RhinoArrayData rhinos);
        rhino.EntityId = rhinos.count;
        var data = new RhinoEntityData
        {
            position = position,
            heading = -position.normalized,
            radius = rhino.Config.Radius,
            preferSpeed = rhino.PreferSpeed,
            maxRotationSpeed = rhino.Config.RotationSpeed,
            hash = nextHash++,
            transform = rhino.transform,
            rhino = rhino
        };
        system.CreateEntity(new Entity(rhino.EntityId), ref data);
    }

    /// <summary>A dying zombie stops being a target at once and leaves the systems on the next Update.</summary>
    public void OnZombieDied(BaseZombieController zombie)
    {
        if (zombie is RhinoBossZombieController)
        {
            SystemsManager.Instance.RhinosSystem.GetDataArraysUnsafe(out RhinoArrayData rhinos);
            // This write relies on EntityId still naming the unit's current slot, which Release
            // keeps up to date after every removal.
            rhinos.collisionsLayers[zombie.EntityId] = CollisionLayer.None;
        }
        else
        {
            SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
            zombies.collisionsLayers[zombie.EntityId] = CollisionLayer.None;
        }
        deadZombies.Add(zombie);
    }

    /// <summary>Every zombie and rhino takes its whole health as damage, so it dies as if killed.</summary>
    public void KillAll()
    {
        SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
        SystemsManager.Instance.RhinosSystem.GetDataArraysUnsafe(out RhinoArrayData rhinos);
        for (int i = 0; i < zombies.count; i++)
        {
            // Every slot below count is damaged, including units already marked dead and waiting
            // for Update.
            Tools.AddDamage(zombies.damageDatas, i, zombies.zombies[i].Health, 1);
        }
        for (int i = 0; i < rhinos.count; i++)
        {
            Tools.AddDamage(rhinos.damageDatas, i, rhinos.rhinos[i].Health, 1);
        }
    }

    /// <summary>Zombies inside the circle are moved out to its edge; rhinos stand their ground.</summary>
    public void PushAway(Vector2 position, float radius)
    {
        ZombiesSystem system = SystemsManager.Instance.ZombiesSystem;
        system.GetDataArraysUnsafe(out ZombieArrayData zombies);
        for (int i = 0; i < zombies.count; i++)
        {
            Vector2 offset = zombies.positions[i] - position;
            // Squared lengths are compared so no square root is needed. Example: with radius 2, an
            // offset of (1, 0) moves the zombie to position plus (2, 0).
            if (offset.sqrMagnitude < radius * radius)
            {
                // A zombie exactly at the centre has no direction to be pushed along, so
                // Vector2.up is used.
                Vector2 edge = position + (offset == Vector2.zero ? Vector2.up : offset.normalized) * radius;
                system.ChangeEntityPosition(new Entity(i), ref edge);
            }
        }
    }

    public void Reset()
    {
        for (int i = spawnedZombies.Count - 1; i >= 0; i--)
        {
            // Release removes each zombie from spawnedZombies and from its system, so walking from
            // the end keeps the remaining indexes valid; deadZombies is then cleared because those
            // zombies were released too.
            Release(spawnedZombies[i]);
        }
        deadZombies.Clear();
        AbleSee = true;
    }

    private BaseZombieController Get(int kind, float hpMultiplier, out Vector2 position)
    {
        // A uniformly random angle places the spawn on the circle of radius ArenaRadius around the
        // origin.
        float angle = Random.Range(0f, 2f * Mathf.PI);
        position = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * HexManager.Instance.ArenaRadius;
        BaseZombieController zombie = pools[kind].GetNewObject();
        zombie.transform.localPosition = position.XAY(0);
        zombie.PrepareToStart(hpMultiplier);
        spawnedZombies.Add(zombie);
        return zombie;
    }

    private void Release(BaseZombieController zombie)
    {
        // A zombie not in spawnedZombies was already released, so it is left alone.
        if (!spawnedZombies.Remove(zombie))
        {
            return;
        }
        int id = zombie.EntityId;
        if (zombie is RhinoBossZombieController)
        {
            RhinosSystem system = SystemsManager.Instance.RhinosSystem;
            system.DestroyEntity(new Entity(id));
            system.GetDataArraysUnsafe(out RhinoArrayData rhinos);
            // After a removal the last unit fills slot id; if id was the old last index, nothing
            // moved and id now equals count. Example: with four zombies, releasing id 1 moves the
            // one from slot 3 into slot 1, and that one gets EntityId 1.
            if (id < rhinos.count)
            {
                rhinos.rhinos[id].EntityId = id;
            }
        }
        else
        {
            ZombiesSystem system = SystemsManager.Instance.ZombiesSystem;
            system.DestroyEntity(new Entity(id));
            system.GetDataArraysUnsafe(out ZombieArrayData zombies);
            if (id < zombies.count)
            {
                zombies.zombies[id].EntityId = id;
            }
        }
        // The controller returns to the pool of its Kind only after its system slot is gone.
        pools[zombie.Kind].Release(zombie);
    }
}

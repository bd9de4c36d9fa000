/*
 * Builds every entity system once, sized by the inspector capacities, when the singleton first
 * initializes, and exposes the ones other managers reach as properties. Each frame one job handle
 * is passed through the update list, so each system's jobs can depend on the work before it, and
 * the last handle stays public for code that must wait on it. Systems created only for the update
 * list or only for their data are still recorded, so teardown disposes every one of them.
 */
using System.Collections.Generic;
using Unity.Jobs;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>Creates the entity systems and runs them each frame in a fixed order, chaining their jobs.</summary>
public class SystemsManager : SceneSingletonBehaviour<SystemsManager>
{
    /// <summary>
    /// Each capacity is the slot count a system's arrays are created with; UpdateDamagesSystem
    /// reuses the projectiles count.
    /// </summary>
    [Header("Capacities")]
    [SerializeField]
    private int heroesCapacity = 4;
    [SerializeField]
    private int zombiesCapacity = 256;
    [SerializeField]
    private int rhinosCapacity = 4;
    [SerializeField]
    private int projectilesCapacity = 512;
    [SerializeField]
    private int damagesCapacity = 64;
    [SerializeField]
    private int obstaclesCapacity = 64;
    [SerializeField]
    private int heroObstaclesCapacity = 8;
    [SerializeField]
    private int bonusesCapacity = 8;
    [SerializeField]
    private int bunkerCapacity = 1;
    [SerializeField]
    private int targetAreasCapacity = 16;

    /// <summary>
    /// Handle of the last job scheduled in the chain; it is completed at the start of the next
    /// frame and before teardown.
    /// </summary>
    private JobHandle dependency;
    private SystemBase[] updateOrder;
    /// <summary>
    /// Every created system, whether or not it is updated, so OnDestroy can release each one.
    /// </summary>
    private readonly List<SystemBase> allSystems = new List<SystemBase>();

    public JobHandle Dependency => dependency;

    public HeroesSystem HeroesSystem { get; private set; }
    /// <summary>
    /// A second HeroesSystem instance with its own arrays, separate from HeroesSystem.
    /// </summary>
    public HeroesSystem DeadHeroesSystem { get; private set; }
    public ZombiesSystem ZombiesSystem { get; private set; }
    public RhinosSystem RhinosSystem { get; private set; }
    public ProjectilesSystem ProjectilesSystem { get; private set; }
    public DamageSystem DamageSystem { get; private set; }
    public ObstaclesSystem ObstaclesSystem { get; private set; }
    public ObstaclesSystem HeroObstaclesSystem { get; private set; }
    public BonusesSystem BonusesSystem { get; private set; }
    public BunkerSystem BunkerSystem { get; private set; }
    public ZombiesTargetsSystem ZombiesTargetsSystem { get; private set; }
    public InputSystem InputSystem { get; private set; }

    protected override void Init()
    {
        HeroesSystem = Create(new HeroesSystem(), heroesCapacity);
        DeadHeroesSystem = Create(new HeroesSystem(), heroesCapacity);
        ZombiesSystem = Create(new ZombiesSystem(), zombiesCapacity);
        RhinosSystem = Create(new RhinosSystem(), rhinosCapacity);
        ProjectilesSystem = Create(new ProjectilesSystem(), projectilesCapacity);
        DamageSystem = Create(new DamageSystem(), damagesCapacity);
        ObstaclesSystem = Create(new ObstaclesSystem(), obstaclesCapacity);
        // A second ObstaclesSystem with its own, smaller capacity, separate from ObstaclesSystem.
        HeroObstaclesSystem = Create(new ObstaclesSystem(), heroObstaclesCapacity);
        BonusesSystem = Create(new BonusesSystem(), bonusesCapacity);
        BunkerSystem = Create(new BunkerSystem(), bunkerCapacity);
        // One target slot per hero or bunker.
        ZombiesTargetsSystem = Create(new ZombiesTargetsSystem(), Mathf.Max(heroesCapacity, bunkerCapacity));
        // Kept in neither a property nor the update order, but still registered in allSystems so
        // it is freed.
        Create(new TargetAreasSystem(), targetAreasCapacity);
        InputSystem = Create(new InputSystem(), heroesCapacity);
        // Order matters: each entry receives the handle returned by the one before it, and the two
        // transform systems run last.
        updateOrder = new SystemBase[]
        {
            InputSystem,
            Create(new UpdateHeroesSystem(), heroesCapacity),
            ZombiesTargetsSystem,
            Create(new MoveZombiesSystem(), zombiesCapacity),
            Create(new UpdateZombiesSystem(), zombiesCapacity),
            Create(new UpdateDamagesSystem(), projectilesCapacity),
            Create(new UpdateHeroesTransformsSystem(), heroesCapacity),
            Create(new UpdateZombiesTransformsSystem(), zombiesCapacity)
        };
    }

    /// <summary>Runs even while time is stopped; the systems scale their work by Time.deltaTime.</summary>
    private void Update()
    {
        // Finishes last frame's jobs before any system schedules new ones against the same arrays.
        dependency.Complete();
        foreach (SystemBase system in updateOrder)
        {
            // Each system returns the handle of what it scheduled, which becomes the next system's
            // input.
            dependency = system.OnUpdate(dependency);
        }
    }

    protected override void OnDestroy()
    {
        // Jobs must finish before the native arrays they use are disposed.
        dependency.Complete();
        foreach (SystemBase system in allSystems)
        {
            system.OnDestroyManager();
        }
        allSystems.Clear();
        // Clears the singleton instance after the systems are released.
        base.OnDestroy();
    }

    /// <summary>
    /// Sizes the system, registers it for teardown and returns it typed, so Init can assign
    /// properties inline.
    /// </summary>
    private T Create<T>(T system, int capacity) where T : SystemBase
    {
        system.OnCreateManager(capacity);
        allSystems.Add(system);
        return system;
    }
}

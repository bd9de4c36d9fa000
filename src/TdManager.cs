/*
 * Init builds the bunker from the config and calls Reset, which destroys every turret, clears the
 * bunker and restores start money, a sell multiplier of one and no free turrets. Heroes act
 * through TryByOrSellTurret and SwapWeaponWithClosestTurret, both keyed on the nearest turret
 * within reach and ignored once the bunker is dead. Turret removal goes through DestroyTurret,
 * which detaches perks, frees the obstacle slot and destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>Vault defence: the bunker, the team's money, and the turrets heroes buy, sell and swap weapons with.</summary>
public class TdManager : SceneSingletonBehaviour<TdManager>
{
    [Header("Config")]
    [SerializeField] private TdConfig config;

    [Header("Prefabs")]
    [SerializeField] private TurretController turretPrefab;

    private BunkerController bunker;
    private readonly List<TurretController> turrets = new List<TurretController>();

    protected override void Init()
    {
        bunker = new BunkerController(config);
        Reset();
    }

    public int Money { get; set; }
    public BunkerController Bunker => bunker;
    public IEnumerable<TurretController> AliveTurrets => turrets;
    public int TurretPrice => config.TurretPrice;
    public float SellPriceMultiplier { get; set; }
    public int FreeTurrets { get; set; }

    /// <summary>Adds a body to the obstacles; setId gets its id now and whenever its slot moves.</summary>
    public static void AddObstacle(Vector2 position, float radius, Action<int> setId)
    {
        var system = SystemsManager.Instance.ObstaclesSystem;
        // The id is the current count, the slot at the end of the arrays that the new entity is
        // expected to take.
        system.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
        var entity = new Entity(obstacles.count);
        setId(entity.id);
        var data = new ObstacleEntityData { position = position, radius = radius, idChanged = setId };
        system.CreateEntity(entity, ref data);
    }

    public void InstantiateBunker(HeroStateInfo info)
    {
        // Without saved info the bunker starts at full health from the config.
        bunker.Instantiate(info ?? new HeroStateInfo { MaxHealth = config.BunkerMaxHealth, Health = config.BunkerMaxHealth });
    }

    public void TryByOrSellTurret(HeroController hero)
    {
        if (!bunker.IsAlive)
        {
            return;
        }

        // Standing near a turret sells it; only with none in reach is a new one bought.
        var turret = FindClosestTurret(hero.Position);
        if (turret != null)
        {
            // Example: a sell price of 50 with a multiplier of 0.5 refunds 25; RoundToInt rounds
            // exact halves to the even number.
            Money += Mathf.RoundToInt(config.TurretSellPrice * SellPriceMultiplier);
            DestroyTurret(turret);
            return;
        }

        // Free turrets are spent before money; with neither, nothing is built.
        if (FreeTurrets > 0)
        {
            FreeTurrets--;
        }
        else if (Money >= config.TurretPrice)
        {
            Money -= config.TurretPrice;
        }
        else
        {
            return;
        }

        var heading = hero.transform.forward.XZ();
        turret = Instantiate(turretPrefab, transform, false);
        // Placed TurretPlaceDistance along the hero's flattened heading; a zero heading falls back
        // to Vector2.up.
        turret.Init(config, hero.Position + (heading != Vector2.zero ? heading.normalized : Vector2.up) * config.TurretPlaceDistance);
        turrets.Add(turret);
        GameStatisticManager.Instance.AddTurretSpawns(1);
    }

    public void SwapWeaponWithClosestTurret(HeroController hero)
    {
        var turret = bunker.IsAlive ? FindClosestTurret(hero.Position) : null;
        // Both sides need a weapon, so a swap never leaves either one empty.
        if (turret == null || turret.GetWeapon() == null || hero.GetWeapon() == null)
        {
            return;
        }

        // The hero's type is read first, because the hero's weapon is replaced before the
        // turret's.
        var heroWeaponType = hero.GetWeapon().Type;
        // Both swapped weapons are set as not timed, and the turret is dropped from timed perks to
        // match.
        ReleaseFromPerks(turret);
        hero.SetWeapon(turret.GetWeapon().Type, false);
        turret.SetWeapon(heroWeaponType, false);
    }

    public void Reset()
    {
        // Removing from the end keeps the index valid while DestroyTurret shrinks the list.
        while (turrets.Count > 0)
        {
            DestroyTurret(turrets[turrets.Count - 1]);
        }

        bunker.Destroy();
        Money = config.StartMoney;
        SellPriceMultiplier = 1;
        FreeTurrets = 0;
    }

    private void Update()
    {
        // The bunker's damage is handled once per frame.
        bunker.ApplyDamage();
    }

    private TurretController FindClosestTurret(Vector2 position)
    {
        // Compares squared distances; returns null when no turret is within reach.
        return turrets.Where(turret => (turret.Position - position).sqrMagnitude <= config.TurretReach * config.TurretReach)
            .OrderBy(turret => (turret.Position - position).sqrMagnitude).FirstOrDefault();
    }

    private void DestroyTurret(TurretController turret)
    {
        // Order: perks forget the turret, its obstacle entity is freed, then it leaves the list
        // and its GameObject is destroyed.
        ReleaseFromPerks(turret);
        turret.Release();
        turrets.Remove(turret);
        Destroy(turret.gameObject);
    }

    /// <summary>A turret perk running for any living hero forgets the turret, so its end leaves it alone.</summary>
    private void ReleaseFromPerks(TurretController turret)
    {
        foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
        {
            (PerksManager.Instance.GetActivePerkHandler(hero, PerkClassType.UpgradeTurretsTimedWeapon) as IUpgradeTurretWeaponTimed)?.RemoveTurret(turret);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>
/// Vault defence: the bunker at the centre, the team's money, and the turrets heroes buy, sell and
/// swap weapons with.
/// </summary>
public class TdManager : SceneSingletonBehaviour<TdManager>
{
    [Header("Config")]
    [SerializeField]
    private TdConfig config;

    [Header("Prefabs")]
    [SerializeField]
    private TurretController turretPrefab;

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
    /// <summary>
    /// Scales the money a sold turret brings.
    /// </summary>
    public float SellPriceMultiplier { get; set; }
    /// <summary>
    /// Turrets that may still be bought for nothing.
    /// </summary>
    public int FreeTurrets { get; set; }

    /// <summary>
    /// The bunker takes the given health (hero 0's in vault defence), or a new one from the config
    /// when null, and becomes the zombies' target and an obstacle.
    /// </summary>
    public void InstantiateBunker(HeroStateInfo info)
    {
        bunker.Instantiate(info ?? new HeroStateInfo { MaxHealth = config.BunkerMaxHealth, Health = config.BunkerMaxHealth });
    }

    /// <summary>
    /// Sells the turret within the hero's reach, or else buys one in front of the hero, free while
    /// free turrets are left, or when the money suffices. Works only while the bunker stands.
    /// </summary>
    public void TryByOrSellTurret(HeroController hero)
    {
        if (!bunker.IsAlive)
        {
            return;
        }

        var heroPosition = hero.Position;
        var turret = FindClosestTurret(heroPosition);
        if (turret != null)
        {
            Money += Mathf.RoundToInt(config.TurretSellPrice * SellPriceMultiplier);
            DestroyTurret(turret);
            return;
        }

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
        var position = heroPosition + (heading != Vector2.zero ? heading.normalized : Vector2.up) * config.TurretPlaceDistance;
        turret = Instantiate(turretPrefab, transform, false);
        turret.Init(config, position);
        turrets.Add(turret);
        GameStatisticManager.Instance.AddTurretSpawns(1);
    }

    /// <summary>
    /// Swaps weapon types between the hero and the closest turret within reach, when both hold one.
    /// </summary>
    public void SwapWeaponWithClosestTurret(HeroController hero)
    {
        if (!bunker.IsAlive)
        {
            return;
        }

        var turret = FindClosestTurret(hero.Position);
        if (turret == null || turret.GetWeapon() == null || hero.GetWeapon() == null)
        {
            return;
        }

        var heroWeaponType = hero.GetWeapon().Type;
        ReleaseFromPerks(turret);
        hero.SetWeapon(turret.GetWeapon().Type, false);
        turret.SetWeapon(heroWeaponType, false);
    }

    public void Reset()
    {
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
        bunker.ApplyDamage();
    }

    private TurretController FindClosestTurret(Vector2 position)
    {
        float reachSqr = config.TurretReach * config.TurretReach;
        return turrets
            .Where(turret => (turret.Position - position).sqrMagnitude <= reachSqr)
            .OrderBy(turret => (turret.Position - position).sqrMagnitude)
            .FirstOrDefault();
    }

    private void DestroyTurret(TurretController turret)
    {
        ReleaseFromPerks(turret);
        turret.Release();
        turrets.Remove(turret);
        Destroy(turret.gameObject);
    }

    /// <summary>
    /// A turret perk running for any living hero forgets the turret, so its end leaves it alone.
    /// </summary>
    private void ReleaseFromPerks(TurretController turret)
    {
        foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
        {
            var handler = PerksManager.Instance.GetActivePerkHandler(hero, PerkClassType.UpgradeTurretsTimedWeapon) as IUpgradeTurretWeaponTimed;
            handler?.RemoveTurret(turret);
        }
    }
}

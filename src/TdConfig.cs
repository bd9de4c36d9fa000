/*
 * Designer-set asset read by TdManager and TurretController: prices, turret placement and firing
 * values, and the bunker's size and health.
 */
using UnityEngine;
using VELTENOR.Entities;

/// <summary>Numbers of vault defence: money, turrets and the bunker.</summary>
[CreateAssetMenu(fileName = "TdConfig", menuName = "ScriptableObjects/TdConfig")]
public class TdConfig : ScriptableObject
{
    [Header("Money")]
    [SerializeField] private int startMoney;
    [SerializeField] private int turretPrice;
    /// <summary>
    /// Base refund; TdManager multiplies it by SellPriceMultiplier and rounds.
    /// </summary>
    [SerializeField] private int turretSellPrice;

    /// <summary>turretReach: a hero sells or swaps with a turret within it.</summary>
    [Header("Turrets")]
    [SerializeField] private float turretReach;
    /// <summary>
    /// Distance ahead of the hero where a new turret is placed.
    /// </summary>
    [SerializeField] private float turretPlaceDistance;
    /// <summary>
    /// Radius of the obstacle body registered for each turret.
    /// </summary>
    [SerializeField] private float turretRadius;
    /// <summary>
    /// Compared squared with the nearest zombie's distance to decide whether to fire.
    /// </summary>
    [SerializeField] private float turretRange;
    [SerializeField] private WeaponType turretWeapon;
    /// <summary>
    /// Multiplied with the turret's own DamageMultiplier on each shot.
    /// </summary>
    [SerializeField] private float turretDamageMultiplier;
    [SerializeField] private CollisionLayer turretHitsLayers;

    [Header("Bunker")]
    [SerializeField] private float bunkerRadius;
    [SerializeField] private float bunkerBodyRadius;
    /// <summary>
    /// Start health of the bunker when no saved state is given.
    /// </summary>
    [SerializeField] private float bunkerMaxHealth;

    public int StartMoney => startMoney;
    public int TurretPrice => turretPrice;
    public int TurretSellPrice => turretSellPrice;
    public float TurretReach => turretReach;
    public float TurretPlaceDistance => turretPlaceDistance;
    public float TurretRadius => turretRadius;
    public float TurretRange => turretRange;
    public WeaponType TurretWeapon => turretWeapon;
    public float TurretDamageMultiplier => turretDamageMultiplier;
    public CollisionLayer TurretHitsLayers => turretHitsLayers;
    public float BunkerRadius => bunkerRadius;
    public float BunkerBodyRadius => bunkerBodyRadius;
    public float BunkerMaxHealth => bunkerMaxHealth;
}

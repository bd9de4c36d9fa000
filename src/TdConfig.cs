using UnityEngine;
using VELTENOR.Entities;

/// <summary>
/// Numbers of vault defence: money, turret prices and reach, turret weapon and range, and the
/// bunker.
/// </summary>
[CreateAssetMenu(fileName = "TdConfig", menuName = "ScriptableObjects/TdConfig")]
public class TdConfig : ScriptableObject
{
    [Header("Money")]
    [SerializeField]
    private int startMoney;
    [SerializeField]
    private int turretPrice;
    [SerializeField]
    private int turretSellPrice;

    /// <summary>
    /// A hero reaches a turret to sell it or swap weapons within this distance.
    /// </summary>
    [Header("Turrets")]
    [SerializeField]
    private float turretReach;
    /// <summary>
    /// A bought turret stands this far in front of the hero.
    /// </summary>
    [SerializeField]
    private float turretPlaceDistance;
    [SerializeField]
    private float turretRadius;
    [SerializeField]
    private float turretRange;
    [SerializeField]
    private WeaponType turretWeapon;
    [SerializeField]
    private float turretDamageMultiplier;
    [SerializeField]
    private CollisionLayer turretHitsLayers;

    /// <summary>
    /// Heroes must leave this radius before the round starts.
    /// </summary>
    [Header("Bunker")]
    [SerializeField]
    private float bunkerRadius;
    /// <summary>
    /// Radius of the bunker's body, which zombies attack and heroes walk around.
    /// </summary>
    [SerializeField]
    private float bunkerBodyRadius;
    /// <summary>
    /// Health of a bunker that is not given a hero's health.
    /// </summary>
    [SerializeField]
    private float bunkerMaxHealth;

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

/*
 * TdManager calls Init to place the turret, give it the config's weapon and register its body as
 * an obstacle, and calls Release before destroying it. Each frame the turret looks up the nearest
 * living zombie or rhino; when one is within range it turns toward it, and the weapon decides how
 * many projectiles leave this frame.
 */
using UnityEngine;
using VELTENOR.Entities;

/// <summary>A bought turret: fires its weapon at the nearest zombie in range; its body is an obstacle.</summary>
public class TurretController : MonoBehaviour, IWeaponOwner
{
    [Header("Configs")]
    [SerializeField] private WeaponsConfig weaponsConfig;

    private TdConfig config;
    private Weapon weapon;
    private bool forceIdle;
    /// <summary>
    /// -1 means no obstacle entity; the registration callback keeps the id current.
    /// </summary>
    private int obstacleId = -1;

    public Vector2 Position { get; private set; }
    public bool IsWeaponTimed { get; private set; }
    public float DamageMultiplier { get; set; } = 1;

    public Weapon GetWeapon() => weapon;

    public void SetWeapon(WeaponType type, bool timed)
    {
        weapon = Weapon.Create(weaponsConfig, type, 1f);
        // The timed flag is only set when the weapon was created.
        IsWeaponTimed = weapon != null && timed;
    }

    public void Init(TdConfig config, Vector2 position)
    {
        this.config = config;
        Position = position;
        transform.localPosition = position.XAY(0);
        forceIdle = false;
        SetWeapon(config.TurretWeapon, false);
        TdManager.AddObstacle(position, config.TurretRadius, id => obstacleId = id);
    }

    public void Release()
    {
        if (obstacleId >= 0)
        {
            // Frees the slot so obstacle lookups stop seeing this body.
            SystemsManager.Instance.ObstaclesSystem.DestroyEntity(new Entity(obstacleId));
            obstacleId = -1;
        }
    }

    public void EnableForceIdleState(bool enable) => forceIdle = enable;

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // Frames with zero delta skip both aiming and firing.
        if (forceIdle || weapon == null || deltaTime <= 0)
        {
            return;
        }

        bool trigger = Tools.FindNearestZombiePosition(Position, out Vector2 zombiePosition) &&
            (zombiePosition - Position).sqrMagnitude <= config.TurretRange * config.TurretRange;
        // With no zombie found, zombiePosition is zero and this points at the origin; aiming only
        // happens when trigger holds.
        Vector2 direction = (zombiePosition - Position).normalized;
        if (trigger)
        {
            // Atan2(x, y) gives the yaw measured from the plane's +Y, applied about the vertical
            // axis.
            transform.localRotation = Quaternion.Euler(0, Mathf.Rad2Deg * Mathf.Atan2(direction.x, direction.y), 0);
        }

        int shots = weapon.Update(deltaTime, trigger, 1f, 1f, 1f);
        for (int i = 0; i < shots; i++)
        {
            ProjectilesManager.Instance.Shoot(weapon.Info.Projectile, Position, direction, config.TurretHitsLayers, config.TurretDamageMultiplier * DamageMultiplier);
        }
    }
}

using UnityEngine;
using VELTENOR.Entities;

/// <summary>
/// A zombie on the arena. MoveZombiesSystem moves it and UpdateZombiesSystem hands it its
/// damage; its death counts as a kill and sends it back to ZombiesManager's pool.
/// </summary>
public class BaseZombieController : MonoBehaviour
{
    [Header("Config")]
    [SerializeField]
    private ZombieConfig config;

    private float health;
    private bool alive;
    private bool forceIdle;
    private float attackCooldown;

    public ZombieConfig Config => config;

    /// <summary>
    /// Slot in ZombiesSystem (RhinosSystem for a rhino), kept right by ZombiesManager.
    /// </summary>
    public int EntityId { get; set; }

    /// <summary>
    /// Index of the prefab (ZombiesManager's pool) it came from.
    /// </summary>
    public int Kind { get; set; }

    public bool IsAlive => alive;
    public float Health => health;
    public bool IsForceIdle => forceIdle;

    /// <summary>
    /// Speed it wants to walk at; a dead or idle zombie wants to stand.
    /// </summary>
    public virtual float PreferSpeed => alive && !forceIdle ? config.Speed : 0;

    public float Speed { get; set; }
    public float DistanceToTargetSqr { get; set; }
    public float Freezing { get; set; } = 1;

    /// <summary>
    /// Brought to life with health = config health x hpMultiplier.
    /// </summary>
    public void PrepareToStart(float hpMultiplier)
    {
        health = config.Health * hpMultiplier;
        alive = true;
        forceIdle = false;
        attackCooldown = 0;
        Freezing = 1;
        Speed = 0;
        DistanceToTargetSqr = float.MaxValue;
    }

    public void TakeDamage(ref DamageData damageData)
    {
        if (!alive)
        {
            return;
        }
        health -= damageData.damage;
        if (health <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// Counts down the attack cooldown; true when an attack on a target in reach lands now. Nothing
    /// lands while time stands still.
    /// </summary>
    public bool TryAttack(float deltaTime, bool inReach)
    {
        attackCooldown = Mathf.Max(0, attackCooldown - deltaTime);
        if (!alive || forceIdle || !inReach || attackCooldown > 0 || deltaTime <= 0)
        {
            return false;
        }
        attackCooldown = config.AttackCooldown;
        return true;
    }

    /// <summary>
    /// An idle zombie stands where it is and does not attack.
    /// </summary>
    public void EnableForceIdleState(bool enable)
    {
        forceIdle = enable;
    }

    private void Die()
    {
        alive = false;
        GameStatisticManager.Instance.AddKill(config.Xp);
        if (ZombiesManager.Instance.GameMode == ModeType.Td)
        {
            TdManager.Instance.Money += config.Money;
        }
        ZombiesManager.Instance.OnZombieDied(this);
    }
}

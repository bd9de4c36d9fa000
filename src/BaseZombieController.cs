using UnityEngine;
using VELTENOR.Entities;

/// <summary>A zombie, moved by MoveZombiesSystem; its death counts as a kill.</summary>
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

    /// <summary>Slot in ZombiesSystem (RhinosSystem for a rhino), kept right by ZombiesManager.</summary>
    public int EntityId { get; set; }

    public int Kind { get; set; }

    public bool IsAlive => alive;
    public float Health => health;

    public virtual float PreferSpeed => alive && !forceIdle ? config.Speed : 0;

    public float Speed { get; set; }
    public float DistanceToTargetSqr { get; set; }
    public float Freezing { get; set; } = 1;

    public void PrepareToStart(float hpMultiplier)
    {
        health = config.Health * hpMultiplier;
        alive = true;
        forceIdle = false;
        attackCooldown = 0;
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

    /// <summary>Counts down the cooldown; true when an attack on a target in reach lands now.</summary>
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

    /// <summary>An idle zombie stands where it is and does not attack.</summary>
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

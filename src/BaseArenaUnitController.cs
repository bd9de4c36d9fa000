/*
 * Tracks an arena unit's health and life, and while it is alive keeps it registered as an obstacle
 * in ObstaclesSystem. Init must run before PrepareToStart so that the id callback exists;
 * PrepareToStart then sets health and registers the obstacle, and PrepareToFinish or Hide
 * unregisters it. Damage, or a zombie coming within trigger range, leads to Kill, which can blow
 * up the surroundings and hands the unit to ArenaUnitsManager.
 */
using System;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>An arena unit: an obstacle with health; when it dies it leaves through ArenaUnitsManager.</summary>
public class BaseArenaUnitController : MonoBehaviour
{
    [Header("Config")]
    [SerializeField]
    private ArenaUnitConfig config;

    private float health;
    private bool alive;
    private bool forceIdle;
    private int obstacleId = -1;
    /// <summary>
    /// Built once in Init and passed to the obstacle system with each registration, so that a call
    /// with a new slot moves obstacleId to that slot.
    /// </summary>
    private Action<int> idChanged;

    public ArenaUnitType Type => config.Type;
    public int MaxCount => config.MaxCount;
    public float Radius => config.Radius;
    public MaterialSound MaterialSound => config.MaterialSound;
    public bool IsAlive => alive;

    public void Init()
    {
        idChanged = id => obstacleId = id;
        obstacleId = -1;
        alive = false;
    }

    public void PrepareToStart(float hpMultiplier)
    {
        health = config.Health * hpMultiplier;
        alive = true;
        forceIdle = false;
        // Drops any earlier registration first, so a restart does not leave a second obstacle
        // entry behind.
        UnregisterObstacle();
        ObstaclesSystem system = SystemsManager.Instance.ObstaclesSystem;
        system.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
        // The new obstacle takes the next slot, which is the current count; for example, with 3
        // obstacles it gets id 3.
        obstacleId = obstacles.count;
        var data = new ObstacleEntityData { position = transform.localPosition.XZ(), radius = Radius, unit = this, idChanged = idChanged };
        system.CreateEntity(new Entity(obstacleId), ref data);
    }

    public void PrepareToFinish()
    {
        alive = false;
        UnregisterObstacle();
    }

    public void Hide()
    {
        PrepareToFinish();
        gameObject.SetActive(false);
    }

    /// <summary>An idle unit takes no damage.</summary>
    public void EnableForceIdleState(bool enable)
    {
        forceIdle = enable;
    }

    private void Update()
    {
        // A trigger distance of zero or less turns proximity triggering off; otherwise any zombie
        // within Radius + TriggerDistance sets the unit off, for example 1 + 0.5 = 1.5.
        if (alive && config.TriggerDistance > 0)
        {
            SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
            if (Tools.GetFirstCollisionIndex(transform.localPosition.XZ(), Radius + config.TriggerDistance, zombies.count, zombies.positions, zombies.radiuses) >= 0)
            {
                Kill();
            }
        }
    }

    public void TakeDamage(float damage)
    {
        if (!alive || forceIdle)
        {
            return;
        }
        // Example: 100 health x 1.5 multiplier gives 150, and two hits of 80 bring it to -10 and
        // kill the unit.
        health -= damage;
        if (health <= 0)
        {
            Kill();
        }
    }

    /// <summary>Dies (an explosive unit blows up) and goes back to the manager's pool.</summary>
    public void Kill()
    {
        if (!alive)
        {
            return;
        }
        // Cleared before the explosion, so that when DamageArea hits this unit again, TakeDamage
        // and Kill return early instead of dying twice.
        alive = false;
        if (config.ExplosionDamage > 0)
        {
            ProjectilesManager.Instance.DamageArea(transform.localPosition.XZ(), config.ExplosionRadius, config.ExplosionDamage, CollisionLayer.AllFlesh | CollisionLayer.Unit);
        }
        ArenaUnitsManager.Instance.Destroy(this);
    }

    private void UnregisterObstacle()
    {
        // -1 means not registered, so calling this twice does nothing the second time.
        if (obstacleId >= 0)
        {
            SystemsManager.Instance.ObstaclesSystem.DestroyEntity(new Entity(obstacleId));
            obstacleId = -1;
        }
    }
}

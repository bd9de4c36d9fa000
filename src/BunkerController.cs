/*
 * Holds the vault's health state and its place in two systems: an entity in BunkerSystem whose
 * slot collects zombie attack damage, and an obstacle added through TdManager. Instantiate
 * replaces any earlier registration, and Destroy removes both entries. ApplyDamage reads the
 * damage gathered in the entity's slot, subtracts it from the state's health unless the vault is
 * shielded, and then clears the slot.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>The vault at the centre that zombies attack in vault defence; in the bunker system only while a round runs.</summary>
public class BunkerController
{
    private readonly TdConfig config;
    private Entity entity;
    private int obstacleId = -1;

    public BunkerController(TdConfig config)
    {
        this.config = config;
    }

    /// <summary>Heroes must leave this radius before the round starts.</summary>
    public float Radius => config.BunkerRadius;
    public Vector2 Position => Vector2.zero;
    public HeroStateInfo StateInfo { get; private set; }
    public bool IsInstantiated { get; private set; }
    public bool IsAlive => IsInstantiated && StateInfo.IsAlive;
    public bool Shielded { get; set; }

    public void Instantiate(HeroStateInfo stateInfo)
    {
        // Clears any previous registration, so calling Instantiate twice leaves exactly one entity
        // and one obstacle.
        Destroy();

        StateInfo = stateInfo;
        var bunkerSystem = SystemsManager.Instance.BunkerSystem;
        bunkerSystem.GetDataArraysUnsafe(out BunkerArrayData arrays);
        // The entity takes the next slot, which is the current count.
        entity = new Entity(arrays.Count);
        var data = new BunkerEntityData
        {
            position = Position,
            heading = Vector2.up,
            radius = config.BunkerBodyRadius,
            collisionLayer = CollisionLayer.Bunker,
            hash = RuntimeHelpers.GetHashCode(this),
            damageData = Tools.defaultDamageData
        };
        bunkerSystem.CreateEntity(entity, ref data);
        // The callback keeps obstacleId on whatever slot the obstacle is given.
        TdManager.AddObstacle(Position, config.BunkerBodyRadius, id => obstacleId = id);
        IsInstantiated = true;
    }

    public void Destroy()
    {
        if (IsInstantiated)
        {
            SystemsManager.Instance.BunkerSystem.DestroyEntity(entity);
            SystemsManager.Instance.ObstaclesSystem.DestroyEntity(new Entity(obstacleId));
            obstacleId = -1;
            IsInstantiated = false;
        }
    }

    public void ApplyDamage()
    {
        if (!IsInstantiated)
        {
            return;
        }

        SystemsManager.Instance.BunkerSystem.GetDataArraysUnsafe(out BunkerArrayData arrays);
        var damageDatas = arrays.DamageDatas;
        // Damage counts only when at least one attack landed, and it is dropped while the vault is
        // Shielded.
        if (damageDatas[entity.id].attacksCount > 0 && !Shielded)
        {
            StateInfo.Health -= damageDatas[entity.id].damage;
        }

        // Reset on every call, so damage that arrives during a shielded frame is not applied
        // later.
        damageDatas[entity.id] = Tools.defaultDamageData;
    }
}

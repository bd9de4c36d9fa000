using System.Runtime.CompilerServices;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>
/// The vault at the arena's centre that zombies attack in vault defence. It exists for the whole
/// session so its radius can be read at any time; it is in the bunker system only while a round
/// runs, and its health is the HeroStateInfo it was given.
/// </summary>
public class BunkerController
{
    private readonly TdConfig config;
    private Entity entity;
    private int obstacleId = -1;

    public BunkerController(TdConfig config)
    {
        this.config = config;
    }

    public float Radius => config.BunkerRadius;
    public float BodyRadius => config.BunkerBodyRadius;
    public Vector2 Position => Vector2.zero;
    public HeroStateInfo StateInfo { get; private set; }
    public bool IsInstantiated { get; private set; }
    public bool IsAlive => IsInstantiated && StateInfo.IsAlive;
    /// <summary>
    /// While set, the bunker takes no damage.
    /// </summary>
    public bool Shielded { get; set; }

    /// <summary>
    /// Puts the bunker into the bunker system, where zombies find it and add their attacks to its
    /// damage data, and its body into the obstacles.
    /// </summary>
    public void Instantiate(HeroStateInfo stateInfo)
    {
        Destroy();

        StateInfo = stateInfo;
        var bunkerSystem = SystemsManager.Instance.BunkerSystem;
        bunkerSystem.GetDataArraysUnsafe(out BunkerArrayData arrays);
        entity = new Entity(arrays.Count);
        var data = new BunkerEntityData
        {
            position = Position,
            heading = Vector2.up,
            speed = 0,
            radius = BodyRadius,
            collisionLayer = CollisionLayer.Bunker,
            priority = default,
            hash = RuntimeHelpers.GetHashCode(this),
            damageData = Tools.defaultDamageData
        };
        bunkerSystem.CreateEntity(entity, ref data);

        var obstaclesSystem = SystemsManager.Instance.ObstaclesSystem;
        obstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
        obstacleId = obstacles.count;
        var obstacleData = new ObstacleEntityData { position = Position, radius = BodyRadius, idChanged = id => obstacleId = id };
        obstaclesSystem.CreateEntity(new Entity(obstacleId), ref obstacleData);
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

    /// <summary>
    /// Takes the damage gathered in the bunker's slot off its health, unless shielded, and clears
    /// the slot.
    /// </summary>
    public void ApplyDamage()
    {
        if (!IsInstantiated)
        {
            return;
        }

        SystemsManager.Instance.BunkerSystem.GetDataArraysUnsafe(out BunkerArrayData arrays);
        var damageDatas = arrays.DamageDatas;
        if (damageDatas[entity.id].attacksCount > 0 && !Shielded)
        {
            StateInfo.Health -= damageDatas[entity.id].damage;
        }

        damageDatas[entity.id] = Tools.defaultDamageData;
    }
}

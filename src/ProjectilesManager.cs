/*
 * Turns a projectile config into entities of the projectile system, each carrying delegates for
 * moving, hitting flesh, hitting obstacles and ending. Init binds the private methods to delegate
 * fields once, and Shoot picks among them per projectile from the config's move and hit types.
 * Move finds the earliest receiver on a projectile's path, stores it and marks the projectile
 * Collided. The hit delegates then damage the stored target, and Explode routes its damage through
 * DamageArea, which also creates a short-lived damage entity.
 */
using System.Collections.Generic;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>Fires projectiles, whose behaviours come from their config's types, and applies damage areas.</summary>
public class ProjectilesManager : SceneSingletonBehaviour<ProjectilesManager>
{
    /// <summary>
    /// Radius of every Explode blast, whether it comes from a hit or from DestroyExplode; the
    /// projectile config does not set it.
    /// </summary>
    [Header("Explosions")]
    [SerializeField]
    private float explosionRadius = 2.5f;

    /// <summary>
    /// Sets only the lifetime of the damage entity that DamageArea creates; it does not change who
    /// is damaged.
    /// </summary>
    [Header("Damage areas")]
    [SerializeField]
    private float damageAreaShowDuration = 0.3f;

    private ProjectileMoveDelegate moveLinear;
    private ProjectileMoveDelegate moveAccelerated;
    private ProjectileActionDelegate hitFleshSimple;
    private ProjectileActionDelegate hitFleshPierce;
    private ProjectileActionDelegate hitObstacleSimple;
    private ProjectileActionDelegate explode;
    private ProjectileActionDelegate destroySimple;
    private ProjectileActionDelegate destroyExplode;

    /// <summary>
    /// Converting a method group to a delegate allocates a new delegate object each time. Binding
    /// them once here lets every Shoot reuse the same eight instances.
    /// </summary>
    protected override void Init()
    {
        moveLinear = MoveLinear;
        moveAccelerated = MoveAccelerated;
        hitFleshSimple = DamageFlesh;
        hitFleshPierce = HitFleshPierce;
        hitObstacleSimple = HitObstacleSimple;
        explode = Explode;
        destroySimple = DestroySimple;
        destroyExplode = DestroyExplode;
    }

    /// <summary>
    /// Clears both entity systems this manager feeds: projectiles and damage areas.
    /// </summary>
    public void Reset()
    {
        SystemsManager.Instance.ProjectilesSystem.DestroyAll();
        SystemsManager.Instance.DamageSystem.DestroyAll();
    }

    public void Shoot(ProjectileConfig config, Vector2 position, Vector2 direction, CollisionLayer hitsLayers, float damageMultiplier)
    {
        Shoot(config, position, direction, hitsLayers, damageMultiplier, 1, false);
    }

    /// <summary>
    /// Fires config.Count projectiles spread over its sector, turned and sped at random by up to half
    /// of angleRandom and speedRandom. A hit slows flesh by freezing; piercing ones fly on.
    /// </summary>
    public void Shoot(ProjectileConfig config, Vector2 position, Vector2 direction, CollisionLayer hitsLayers, float damageMultiplier, float freezing, bool piercing)
    {
        // A zero direction cannot be normalized into an aim, so nothing is fired and no shots are
        // counted.
        if (config == null || direction == Vector2.zero)
        {
            return;
        }
        ProjectilesSystem system = SystemsManager.Instance.ProjectilesSystem;
        // A Count of zero or below still fires one projectile.
        int count = Mathf.Max(1, config.Count);
        // This is the gap between neighbouring projectiles. A partial sector puts projectiles on
        // both edges, so count 3 over 90 degrees gives 45 and angles -45, 0 and 45. A full circle
        // divides by count instead, since -180 and 180 point the same way, so count 4 over 360
        // gives 90 and angles -180, -90, 0 and 90.
        float step = count > 1 ? config.Sector / (config.Sector >= 360 ? count : count - 1) : 0;
        direction = direction.normalized;
        for (int i = 0; i < count; i++)
        {
            // Angles are centred on the aim direction; a single projectile gets only the random
            // turn.
            float angle = (count > 1 ? -config.Sector * 0.5f + step * i : 0) + Random.Range(-0.5f, 0.5f) * config.AngleRandom;
            // The piercing argument overrides the config's flesh hit type, and Pierce wins over
            // Explode. Obstacle hits and timeouts follow only their own config types. Damage is
            // scaled by damageMultiplier here, once, at launch.
            var data = new ProjectileEntityData
            {
                position = position,
                direction = MathTools.Rotate(direction, Mathf.Deg2Rad * angle),
                speed = config.Speed + Random.Range(-0.5f, 0.5f) * config.SpeedRandom,
                acceleration = config.Acceleration,
                radius = config.Radius,
                damage = config.Damage * damageMultiplier,
                freezing = freezing,
                duration = config.Duration,
                targetsLayer = hitsLayers,
                config = config,
                move = config.MoveType == ProjectileMoveType.Accelerated ? moveAccelerated : moveLinear,
                hitFlesh = piercing || config.HitFleshType == ProjectileHitType.Pierce ? hitFleshPierce : config.HitFleshType == ProjectileHitType.Explode ? explode : hitFleshSimple,
                hitObstacle = config.HitObstacleType == ProjectileHitType.Explode ? explode : hitObstacleSimple,
                destroy = config.DestroyType == ProjectileHitType.Explode ? destroyExplode : destroySimple
            };
            // The new entity is named by the array count read just before it is created, so the
            // read sits inside the loop, after the previous projectile was added.
            system.GetDataArraysUnsafe(out ProjectileArrayData projectiles);
            system.CreateEntity(new Entity(projectiles.count), ref data);
        }
        // Shots count toward statistics only when zombies are among the targets, and each
        // projectile of the spread counts as one shot.
        if ((hitsLayers & CollisionLayer.Zombie) != 0)
        {
            GameStatisticManager.Instance.AddShots(count);
        }
    }

    /// <summary>Damages every receiver on the layers that the circle touches; arena units at once.</summary>
    public void DamageArea(Vector2 position, float radius, float damage, CollisionLayer layers)
    {
        // All four receiver kinds are tested against the same circle; the layer mask decides which
        // of them can be touched.
        SystemsManager systems = SystemsManager.Instance;
        systems.HeroesSystem.GetDataArraysUnsafe(out HeroArrayData heroes);
        systems.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
        systems.RhinosSystem.GetDataArraysUnsafe(out RhinoArrayData rhinos);
        systems.BunkerSystem.GetDataArraysUnsafe(out BunkerArrayData bunker);
        DamageReceivers(heroes, position, radius, damage, layers);
        DamageReceivers(zombies, position, radius, damage, layers);
        DamageReceivers(rhinos, position, radius, damage, layers);
        DamageReceivers(bunker, position, radius, damage, layers);

        // Arena units sit in the obstacle arrays rather than among damage receivers, so they are
        // tested only when the mask includes Unit.
        if ((layers & CollisionLayer.Unit) != 0)
        {
            // Gathered first: a dying unit leaves the obstacles at once, and a barrel's blast may take others.
            systems.ObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
            var units = new List<BaseArenaUnitController>();
            for (int i = 0; i < obstacles.count; i++)
            {
                // Touching means the centres are no farther apart than the two radii together.
                // Squares are compared to avoid a square root, so radius 2.5 and obstacle radius
                // 0.5 reach a squared distance of 9.
                float distance = radius + obstacles.radiuses[i];
                if (obstacles.units[i] != null && (obstacles.positions[i] - position).sqrMagnitude <= distance * distance)
                {
                    units.Add(obstacles.units[i]);
                }
            }
            foreach (BaseArenaUnitController unit in units)
            {
                unit.TakeDamage(damage);
            }
        }

        // When the damage system has no room, the damage is still dealt; only the damage entity is
        // skipped.
        if (!systems.DamageSystem.IsFull)
        {
            systems.DamageSystem.GetDataArraysUnsafe(out DamageArrayData damages);
            var data = new DamageEntityData { duration = damageAreaShowDuration };
            systems.DamageSystem.CreateEntity(new Entity(damages.count), ref data);
        }
    }

    /// <summary>
    /// A receiver is hit when any of its collision layers is in the mask and its circle meets the
    /// area. Its damage goes in with a freezing factor of 1, while projectile hits pass their own.
    /// </summary>
    private static void DamageReceivers<T>(T receivers, Vector2 position, float radius, float damage, CollisionLayer layers) where T : IDamageReceiverArrayData
    {
        for (int i = 0; i < receivers.Count; i++)
        {
            float distance = radius + receivers.Radiuses[i];
            if ((receivers.CollisionsLayers[i] & layers) != 0 && (receivers.Positions[i] - position).sqrMagnitude <= distance * distance)
            {
                Tools.AddDamage(receivers.DamageDatas, i, damage, 1);
            }
        }
    }

    /// <summary>
    /// Covers speed times deltaTime along the stored direction; for example, speed 12 over 0.05 s
    /// moves 0.6.
    /// </summary>
    private void MoveLinear(ref ProjectileArrayData projectiles, int index, float deltaTime)
    {
        Move(ref projectiles, index, projectiles.speeds[index] * deltaTime);
    }

    /// <summary>
    /// Speed is raised before the move, so the new speed already applies this frame. Speed 10,
    /// acceleration 5 and deltaTime 0.1 give 10.5 and a step of 1.05.
    /// </summary>
    private void MoveAccelerated(ref ProjectileArrayData projectiles, int index, float deltaTime)
    {
        projectiles.speeds[index] += projectiles.accelerations[index] * deltaTime;
        Move(ref projectiles, index, projectiles.speeds[index] * deltaTime);
    }

    /// <summary>
    /// Stops at the first receiver on the way: flesh also when already touching it, obstacles
    /// only when entering them, so a turret does not hit itself.
    /// </summary>
    private void Move(ref ProjectileArrayData projectiles, int index, float distance)
    {
        SystemsManager systems = SystemsManager.Instance;
        Vector2 from = projectiles.positions[index];
        Vector2 delta = projectiles.directions[index] * distance;
        CollisionLayer layers = projectiles.targetsLayers[index];
        float radius = projectiles.radiuses[index];
        // The receiver this projectile hit last is skipped, which lets a piercing projectile leave
        // a body it still overlaps.
        int skipHash = projectiles.lastHitHashes[index];
        // Each candidate must beat the earliest time so far, so the first contact along the move
        // wins across all receiver kinds and obstacles.
        float hitTime = float.MaxValue;
        int hitIndex = -1;
        CollisionLayer hitLayer = CollisionLayer.None;

        systems.HeroesSystem.GetDataArraysUnsafe(out HeroArrayData heroes);
        systems.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
        systems.RhinosSystem.GetDataArraysUnsafe(out RhinoArrayData rhinos);
        systems.BunkerSystem.GetDataArraysUnsafe(out BunkerArrayData bunker);
        systems.ObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
        FindHit(heroes, 0, from, delta, radius, layers, skipHash, ref hitTime, ref hitIndex, ref hitLayer);
        FindHit(zombies, 0, from, delta, radius, layers, skipHash, ref hitTime, ref hitIndex, ref hitLayer);
        // Rhinos are numbered after zombies in one index space, which DamageFlesh splits again by
        // comparing with zombies.count.
        FindHit(rhinos, zombies.count, from, delta, radius, layers, skipHash, ref hitTime, ref hitIndex, ref hitLayer);
        FindHit(bunker, 0, from, delta, radius, layers, skipHash, ref hitTime, ref hitIndex, ref hitLayer);
        for (int i = 0; i < obstacles.count; i++)
        {
            // An obstacle slot that holds a unit counts as Unit, otherwise as Obstacle, and it is
            // tested only if that layer is targeted. Obstacles are not skipped by hash, and
            // starting inside one is no hit.
            CollisionLayer layer = obstacles.units[i] != null ? CollisionLayer.Unit : CollisionLayer.Obstacle;
            float time = (layer & layers) != 0 ? GetHitTime(from, delta, obstacles.positions[i], obstacles.radiuses[i] + radius, false) : -1;
            if (time >= 0 && time < hitTime)
            {
                hitTime = time;
                hitIndex = i;
                hitLayer = layer;
            }
        }

        if (hitIndex >= 0)
        {
            // The projectile stops at the contact point, so time 0.4 of a 10-unit step leaves it 4
            // units on. The target's kind and index are kept for the hit behaviour.
            projectiles.positions[index] = from + delta * hitTime;
            projectiles.states[index] = ProjectileState.Collided;
            projectiles.hitsLayers[index] = hitLayer;
            projectiles.hitIndexes[index] = hitIndex;
        }
        else
        {
            projectiles.positions[index] = from + delta;
        }
    }

    /// <summary>
    /// Updates the shared best hit in place. The stored layer is the overlap of the receiver's
    /// layers with the mask, not the receiver's full layers.
    /// </summary>
    private static void FindHit<T>(T receivers, int indexOffset, Vector2 from, Vector2 delta, float radius, CollisionLayer layers, int skipHash,
        ref float hitTime, ref int hitIndex, ref CollisionLayer hitLayer) where T : IDamageReceiverArrayData
    {
        for (int i = 0; i < receivers.Count; i++)
        {
            CollisionLayer layer = receivers.CollisionsLayers[i] & layers;
            if (layer == CollisionLayer.None || receivers.Hashes[i] == skipHash)
            {
                continue;
            }
            // Only flesh counts as hit when the projectile starts inside it; for other receivers,
            // starting inside gives no hit.
            float time = GetHitTime(from, delta, receivers.Positions[i], receivers.Radiuses[i] + radius, (layer & CollisionLayer.AllFlesh) != 0);
            if (time >= 0 && time < hitTime)
            {
                hitTime = time;
                hitIndex = i + indexOffset;
                hitLayer = layer;
            }
        }
    }

    /// <summary>Part (0..1) of the move at which it first touches the circle, or -1.</summary>
    private static float GetHitTime(Vector2 from, Vector2 delta, Vector2 center, float radius, bool hitWhenInside)
    {
        // Solves |offset + t·delta|² = radius² as a t² + b t + c = 0 and keeps the smaller root,
        // which is the entry point.
        Vector2 offset = from - center;
        float c = offset.sqrMagnitude - radius * radius;
        // When the move starts inside or on the circle, flesh is hit at once and anything else is
        // not hit during this move.
        if (c <= 0)
        {
            return hitWhenInside ? 0 : -1;
        }
        float a = delta.sqrMagnitude;
        float b = 2 * Vector2.Dot(offset, delta);
        float discriminant = b * b - 4 * a * c;
        // A zero-length move never reaches the circle, and a negative discriminant means the line
        // misses it.
        if (a == 0 || discriminant < 0)
        {
            return -1;
        }
        // Moving from (0,0) by (10,0) toward centre (5,0) with radius 1 gives c = 24, a = 100, b =
        // -100, discriminant 400 and time 0.4, the point (4,0). A root beyond 1 lies past this
        // frame's step.
        float time = (-b - Mathf.Sqrt(discriminant)) / (2 * a);
        return time >= 0 && time <= 1 ? time : -1;
    }

    private void DamageFlesh(ref ProjectileArrayData projectiles, int index)
    {
        SystemsManager systems = SystemsManager.Instance;
        int hitIndex = projectiles.hitIndexes[index];
        float damage = projectiles.damages[index];
        float freezing = projectiles.freezings[index];
        int hash;
        // A hit stored as Hero goes to the heroes; anything else is read as a zombie or rhino
        // through the shared index.
        if (projectiles.hitsLayers[index] == CollisionLayer.Hero)
        {
            systems.HeroesSystem.GetDataArraysUnsafe(out HeroArrayData heroes);
            Tools.AddDamage(heroes.damageDatas, hitIndex, damage, freezing);
            hash = heroes.hashes[hitIndex];
        }
        else
        {
            systems.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
            if (hitIndex < zombies.count)
            {
                Tools.AddDamage(zombies.damageDatas, hitIndex, damage, freezing);
                hash = zombies.hashes[hitIndex];
            }
            else
            {
                systems.RhinosSystem.GetDataArraysUnsafe(out RhinoArrayData rhinos);
                Tools.AddDamage(rhinos.damageDatas, hitIndex - zombies.count, damage, freezing);
                hash = rhinos.hashes[hitIndex - zombies.count];
            }
        }
        // CountHit counts only while lastHitHashes still holds int.MinValue, so it runs before the
        // hash is stored. A piercing projectile therefore adds at most one zombie hit, however
        // many bodies it passes.
        CountHit(ref projectiles, index);
        projectiles.lastHitHashes[index] = hash;
        PlayHitSound(ref projectiles, index, MaterialSound.Flesh);
    }

    private void CountHit(ref ProjectileArrayData projectiles, int index)
    {
        if (projectiles.lastHitHashes[index] == int.MinValue && projectiles.hitsLayers[index] == CollisionLayer.Zombie)
        {
            GameStatisticManager.Instance.AddHits(1);
        }
    }

    private void PlayHitSound(ref ProjectileArrayData projectiles, int index, MaterialSound material)
    {
        // The config chooses the clip for the material the projectile struck.
        AudioManager.Instance.PlaySound(projectiles.configs[index].GetHitAudioClip(material));
    }

    /// <summary>Damages and flies on, skipping the receiver it has just hit.</summary>
    private void HitFleshPierce(ref ProjectileArrayData projectiles, int index)
    {
        DamageFlesh(ref projectiles, index);
        // Set back to Flying after the damage so the projectile keeps moving; the stored hash
        // makes Move skip this receiver next.
        projectiles.states[index] = ProjectileState.Flying;
    }

    private void HitObstacleSimple(ref ProjectileArrayData projectiles, int index)
    {
        int hitIndex = projectiles.hitIndexes[index];
        // A plain obstacle takes no damage and plays only the concrete sound; a unit sounds like
        // its own material.
        MaterialSound material = MaterialSound.Concrete;
        if (projectiles.hitsLayers[index] == CollisionLayer.Unit)
        {
            SystemsManager.Instance.ObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
            BaseArenaUnitController unit = obstacles.units[hitIndex];
            material = unit.MaterialSound;
            unit.TakeDamage(projectiles.damages[index]);
        }
        else if (projectiles.hitsLayers[index] == CollisionLayer.Bunker)
        {
            SystemsManager.Instance.BunkerSystem.GetDataArraysUnsafe(out BunkerArrayData bunker);
            Tools.AddDamage(bunker.damageDatas, hitIndex, projectiles.damages[index], 1);
        }
        PlayHitSound(ref projectiles, index, material);
    }

    private void Explode(ref ProjectileArrayData projectiles, int index)
    {
        // Counted before the blast, so an explosion on a first zombie hit adds one hit, not one
        // per victim.
        CountHit(ref projectiles, index);
        // The blast starts from the contact point and uses the projectile's whole target mask, so
        // it can reach receivers other than the one it hit, arena units included.
        DamageArea(projectiles.positions[index], explosionRadius, projectiles.damages[index], projectiles.targetsLayers[index]);
        PlayHitSound(ref projectiles, index, MaterialSound.Concrete);
    }

    private void DestroySimple(ref ProjectileArrayData projectiles, int index)
    {
        // A simple end only marks the projectile Destroyed.
        projectiles.states[index] = ProjectileState.Destroyed;
    }

    /// <summary>Explodes when its time is up; after a hit the hit behaviour has done its work.</summary>
    private void DestroyExplode(ref ProjectileArrayData projectiles, int index)
    {
        if (projectiles.states[index] != ProjectileState.Collided)
        {
            Explode(ref projectiles, index);
        }
        projectiles.states[index] = ProjectileState.Destroyed;
    }
}

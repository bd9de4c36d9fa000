/*
 * Keeps every flying projectile's state in parallel per-field arrays, where slot i in each array
 * is the same projectile. CreateEntity appends one value to each array: fields that track the
 * flight get fixed starting values, and the rest come from the spawn data. GetDataArraysUnsafe
 * bundles the arrays into one ProjectileArrayData for the code that moves and resolves
 * projectiles. DestroyUnusedEntities later removes every slot whose state was set to Destroyed.
 * OnCreateManager must run first, since it creates the arrays the other methods use.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>Flying projectiles, driven by UpdateDamagesSystem through their delegates.</summary>
    public sealed class ProjectilesSystem : ArraysSystemBase<ProjectileEntityData, ProjectileArrayData>
    {
        /// <summary>
        /// times starts at 0 for each projectile while durations comes from the spawn data, so the
        /// two sit side by side per slot.
        /// </summary>
        private ComponentDataArray<float> times;
        private ComponentDataArray<float> durations;
        private ComponentDataArray<ProjectileState> states;
        private ComponentDataArray<CollisionLayer> hitsLayers;
        private ComponentDataArray<CollisionLayer> targetsLayers;
        /// <summary>
        /// hitIndexes starts at -1 and lastHitHashes at int.MinValue; ZombiesManager hands out
        /// zombie and rhino hashes counting up from 1, so the starting value matches none of them.
        /// </summary>
        private ComponentDataArray<int> hitIndexes;
        private ComponentDataArray<int> lastHitHashes;
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<Vector2> directions;
        private ComponentDataArray<float> speeds;
        private ComponentDataArray<float> accelerations;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<float> damages;
        private ComponentDataArray<float> freezings;
        private ComponentArray<ProjectileConfig> configs;
        private ComponentArray<ProjectileMoveDelegate> moves;
        private ComponentArray<ProjectileActionDelegate> hitFleshes;
        private ComponentArray<ProjectileActionDelegate> hitObstacles;
        private ComponentArray<ProjectileActionDelegate> destroys;

        public override void OnCreateManager(int capacitys)
        {
            // All nineteen arrays get the same capacity, and CreateEntity appends to all nineteen
            // in one call, which keeps their counts equal.
            times = Add(new ComponentDataArray<float>(capacitys));
            durations = Add(new ComponentDataArray<float>(capacitys));
            states = Add(new ComponentDataArray<ProjectileState>(capacitys));
            hitsLayers = Add(new ComponentDataArray<CollisionLayer>(capacitys));
            targetsLayers = Add(new ComponentDataArray<CollisionLayer>(capacitys));
            hitIndexes = Add(new ComponentDataArray<int>(capacitys));
            lastHitHashes = Add(new ComponentDataArray<int>(capacitys));
            positions = Add(new ComponentDataArray<Vector2>(capacitys));
            directions = Add(new ComponentDataArray<Vector2>(capacitys));
            speeds = Add(new ComponentDataArray<float>(capacitys));
            accelerations = Add(new ComponentDataArray<float>(capacitys));
            radiuses = Add(new ComponentDataArray<float>(capacitys));
            damages = Add(new ComponentDataArray<float>(capacitys));
            freezings = Add(new ComponentDataArray<float>(capacitys));
            configs = Add(new ComponentArray<ProjectileConfig>(capacitys));
            moves = Add(new ComponentArray<ProjectileMoveDelegate>(capacitys));
            hitFleshes = Add(new ComponentArray<ProjectileActionDelegate>(capacitys));
            hitObstacles = Add(new ComponentArray<ProjectileActionDelegate>(capacitys));
            destroys = Add(new ComponentArray<ProjectileActionDelegate>(capacitys));
        }

        public override void CreateEntity(Entity entity, ref ProjectileEntityData data)
        {
            // dependency is completed before any array grows, so no earlier scheduled work still
            // uses the arrays while values are appended.
            dependency.Complete();
            times.CreateData(0);
            durations.CreateData(ref data.duration);
            states.CreateData(ProjectileState.Flying);
            hitsLayers.CreateData(CollisionLayer.None);
            targetsLayers.CreateData(ref data.targetsLayer);
            hitIndexes.CreateData(-1);
            lastHitHashes.CreateData(int.MinValue);
            positions.CreateData(ref data.position);
            directions.CreateData(ref data.direction);
            speeds.CreateData(ref data.speed);
            accelerations.CreateData(ref data.acceleration);
            radiuses.CreateData(ref data.radius);
            damages.CreateData(ref data.damage);
            freezings.CreateData(ref data.freezing);
            configs.CreateData(data.config);
            moves.CreateData(data.move);
            hitFleshes.CreateData(data.hitFlesh);
            hitObstacles.CreateData(data.hitObstacle);
            destroys.CreateData(data.destroy);
        }

        public override void GetDataArraysUnsafe(out ProjectileArrayData dataArray)
        {
            // count is an int copied at this call, so after CreateEntity or a destroy the caller
            // must fetch the arrays again, as ZombiesManager.Release does.
            dataArray.count = times.Count;
            dataArray.times = times.Array;
            dataArray.durations = durations.Array;
            dataArray.states = states.Array;
            dataArray.hitsLayers = hitsLayers.Array;
            dataArray.targetsLayers = targetsLayers.Array;
            dataArray.hitIndexes = hitIndexes.Array;
            dataArray.lastHitHashes = lastHitHashes.Array;
            dataArray.positions = positions.Array;
            dataArray.directions = directions.Array;
            dataArray.speeds = speeds.Array;
            dataArray.accelerations = accelerations.Array;
            dataArray.radiuses = radiuses.Array;
            dataArray.damages = damages.Array;
            dataArray.freezings = freezings.Array;
            dataArray.configs = configs.Array;
            dataArray.moves = moves.Array;
            dataArray.hitFleshes = hitFleshes.Array;
            dataArray.hitObstacles = hitObstacles.Array;
            dataArray.destroys = destroys.Array;
        }

        public void DestroyUnusedEntities()
        {
            // Walking from the last slot down means that when a removal refills slot i from the
            // back, as ZombiesManager.Release shows for zombies and rhinos, the entity moved in
            // was already checked. Example: with states Destroyed, Flying, Destroyed, slot 2 goes
            // first, then removing slot 0 moves the Flying one there from slot 1.
            for (int i = states.Count - 1; i >= 0; i--)
            {
                if (states.Array[i] == ProjectileState.Destroyed)
                {
                    DestroyEntity(new Entity(i));
                }
            }
        }
    }
}

using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Flying projectiles, driven by UpdateDamagesSystem through their delegates; a destroyed
    /// one stays until DestroyUnusedEntities.
    /// </summary>
    public sealed class ProjectilesSystem : DataSystemBase<ProjectileEntityData, ProjectileArrayData>
    {
        private ComponentDataArray<float> times;
        private ComponentDataArray<float> durations;
        private ComponentDataArray<ProjectileState> states;
        private ComponentDataArray<CollisionLayer> hitsLayers;
        private ComponentDataArray<CollisionLayer> targetsLayers;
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
        private EntityArray entities;

        public override void OnCreateManager(int capacitys)
        {
            times = new ComponentDataArray<float>(capacitys);
            durations = new ComponentDataArray<float>(capacitys);
            states = new ComponentDataArray<ProjectileState>(capacitys);
            hitsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
            targetsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
            hitIndexes = new ComponentDataArray<int>(capacitys);
            lastHitHashes = new ComponentDataArray<int>(capacitys);
            positions = new ComponentDataArray<Vector2>(capacitys);
            directions = new ComponentDataArray<Vector2>(capacitys);
            speeds = new ComponentDataArray<float>(capacitys);
            accelerations = new ComponentDataArray<float>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            damages = new ComponentDataArray<float>(capacitys);
            freezings = new ComponentDataArray<float>(capacitys);
            configs = new ComponentArray<ProjectileConfig>(capacitys);
            moves = new ComponentArray<ProjectileMoveDelegate>(capacitys);
            hitFleshes = new ComponentArray<ProjectileActionDelegate>(capacitys);
            hitObstacles = new ComponentArray<ProjectileActionDelegate>(capacitys);
            destroys = new ComponentArray<ProjectileActionDelegate>(capacitys);
            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            times.Dispose();
            durations.Dispose();
            states.Dispose();
            hitsLayers.Dispose();
            targetsLayers.Dispose();
            hitIndexes.Dispose();
            lastHitHashes.Dispose();
            positions.Dispose();
            directions.Dispose();
            speeds.Dispose();
            accelerations.Dispose();
            radiuses.Dispose();
            damages.Dispose();
            freezings.Dispose();
            configs.Dispose();
            moves.Dispose();
            hitFleshes.Dispose();
            hitObstacles.Dispose();
            destroys.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref ProjectileEntityData data)
        {
            dependency.Complete();
            float time = 0;
            ProjectileState state = ProjectileState.Flying;
            CollisionLayer hitsLayer = CollisionLayer.None;
            int hitIndex = -1;
            int lastHitHash = int.MinValue;
            entities.CreateEntity(entity);
            times.CreateData(ref time);
            durations.CreateData(ref data.duration);
            states.CreateData(ref state);
            hitsLayers.CreateData(ref hitsLayer);
            targetsLayers.CreateData(ref data.targetsLayer);
            hitIndexes.CreateData(ref hitIndex);
            lastHitHashes.CreateData(ref lastHitHash);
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

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            int index = entity.id;
            entities.DestroyEntity(entity);
            times.DestroyData(index);
            durations.DestroyData(index);
            states.DestroyData(index);
            hitsLayers.DestroyData(index);
            targetsLayers.DestroyData(index);
            hitIndexes.DestroyData(index);
            lastHitHashes.DestroyData(index);
            positions.DestroyData(index);
            directions.DestroyData(index);
            speeds.DestroyData(index);
            accelerations.DestroyData(index);
            radiuses.DestroyData(index);
            damages.DestroyData(index);
            freezings.DestroyData(index);
            configs.DestroyData(index);
            moves.DestroyData(index);
            hitFleshes.DestroyData(index);
            hitObstacles.DestroyData(index);
            destroys.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out ProjectileEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            durations.GetData(index, out data.duration);
            targetsLayers.GetData(index, out data.targetsLayer);
            positions.GetData(index, out data.position);
            directions.GetData(index, out data.direction);
            speeds.GetData(index, out data.speed);
            accelerations.GetData(index, out data.acceleration);
            radiuses.GetData(index, out data.radius);
            damages.GetData(index, out data.damage);
            freezings.GetData(index, out data.freezing);
            configs.GetData(index, out data.config);
            moves.GetData(index, out data.move);
            hitFleshes.GetData(index, out data.hitFlesh);
            hitObstacles.GetData(index, out data.hitObstacle);
            destroys.GetData(index, out data.destroy);
        }

        public override void GetDataArraysUnsafe(out ProjectileArrayData dataArray)
        {
            times.GetDataArray(out dataArray.times, out dataArray.count);
            durations.GetDataArray(out dataArray.durations, out dataArray.count);
            states.GetDataArray(out dataArray.states, out dataArray.count);
            hitsLayers.GetDataArray(out dataArray.hitsLayers, out dataArray.count);
            targetsLayers.GetDataArray(out dataArray.targetsLayers, out dataArray.count);
            hitIndexes.GetDataArray(out dataArray.hitIndexes, out dataArray.count);
            lastHitHashes.GetDataArray(out dataArray.lastHitHashes, out dataArray.count);
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            directions.GetDataArray(out dataArray.directions, out dataArray.count);
            speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
            accelerations.GetDataArray(out dataArray.accelerations, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            damages.GetDataArray(out dataArray.damages, out dataArray.count);
            freezings.GetDataArray(out dataArray.freezings, out dataArray.count);
            configs.GetDataArray(out dataArray.configs, out dataArray.count);
            moves.GetDataArray(out dataArray.moves, out dataArray.count);
            hitFleshes.GetDataArray(out dataArray.hitFleshes, out dataArray.count);
            hitObstacles.GetDataArray(out dataArray.hitObstacles, out dataArray.count);
            destroys.GetDataArray(out dataArray.destroys, out dataArray.count);
        }

        /// <summary>
        /// Removes the projectiles marked Destroyed, walking backward so the one swapped into a
        /// freed slot has already been checked.
        /// </summary>
        public void DestroyUnusedEntities()
        {
            states.GetDataArray(out var stateArray, out int count);
            for (int i = count - 1; i >= 0; i--)
            {
                if (stateArray[i] == ProjectileState.Destroyed)
                {
                    DestroyEntity(new Entity(i));
                }
            }
        }

        public void DestroyAll()
        {
            for (int i = times.Count - 1; i >= 0; i--)
            {
                DestroyEntity(new Entity(i));
            }
        }
    }
}

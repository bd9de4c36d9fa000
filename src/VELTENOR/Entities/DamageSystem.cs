using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Damage areas already applied (explosions, melee), kept while their effect lasts; their
    /// times are aged by UpdateDamagesSystem.
    /// </summary>
    public sealed class DamageSystem : DataSystemBase<DamageEntityData, DamageArrayData>
    {
        private ComponentDataArray<float> times;
        private ComponentDataArray<float> durations;
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<float> radiuses;
        private EntityArray entities;
        private int capacity;

        /// <summary>
        /// Areas are added while UpdateDamagesSystem holds the arrays, so they must not grow.
        /// </summary>
        public bool IsFull => times.Count >= capacity;

        public override void OnCreateManager(int capacitys)
        {
            capacity = capacitys;
            times = new ComponentDataArray<float>(capacitys);
            durations = new ComponentDataArray<float>(capacitys);
            positions = new ComponentDataArray<Vector2>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            times.Dispose();
            durations.Dispose();
            positions.Dispose();
            radiuses.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref DamageEntityData data)
        {
            dependency.Complete();
            float time = 0;
            entities.CreateEntity(entity);
            times.CreateData(ref time);
            durations.CreateData(ref data.duration);
            positions.CreateData(ref data.position);
            radiuses.CreateData(ref data.radius);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            int index = entity.id;
            entities.DestroyEntity(entity);
            times.DestroyData(index);
            durations.DestroyData(index);
            positions.DestroyData(index);
            radiuses.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out DamageEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            durations.GetData(index, out data.duration);
            positions.GetData(index, out data.position);
            radiuses.GetData(index, out data.radius);
        }

        public override void GetDataArraysUnsafe(out DamageArrayData dataArray)
        {
            times.GetDataArray(out dataArray.times, out dataArray.count);
            durations.GetDataArray(out dataArray.durations, out dataArray.count);
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
        }

        /// <summary>
        /// Removes the areas whose time is up. Walks backward, so the entry swapped into a freed
        /// slot has already been checked.
        /// </summary>
        public void DestroyUnusedEntities()
        {
            GetDataArraysUnsafe(out DamageArrayData data);
            for (int i = data.count - 1; i >= 0; i--)
            {
                if (data.times[i] >= data.durations[i])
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

/*
 * Stores the areas where a character's turrets should attack as parallel 2D component arrays of
 * position, target, radius and squared radius, with one slot per entity index, plus an entity
 * registry. OnCreateManager must run first to allocate every array at one capacity, and
 * OnDestroyManager releases them. Creating, removing and reading an entity first complete the
 * pending job dependency, so no scheduled job is using the arrays when they change.
 * GetDataArraysUnsafe hands out the raw arrays without that wait, so callers must order their own
 * jobs around them.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public sealed class TargetAreasSystem : DataSystemBase<TargetAreaEntityData, TargetAreaArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<Vector2> targets;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<float> radiusesSqr;
        private EntityArray entities;

        /// <summary>Объявление зон, в которых должны атаковать башни персонажа. Координаты 2d.</summary>
        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            targets = new ComponentDataArray<Vector2>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            radiusesSqr = new ComponentDataArray<float>(capacitys);
            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            positions.Dispose();
            targets.Dispose();
            radiuses.Dispose();
            radiusesSqr.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref TargetAreaEntityData data)
        {
            // Blocks until scheduled jobs finish, so the arrays are not written while a job is
            // reading them.
            dependency.Complete();
            entities.CreateEntity(entity);

            // Each array receives its field in the same sequence of calls, which keeps the four
            // arrays aligned slot for slot.
            positions.CreateData(ref data.position);
            targets.CreateData(ref data.target);
            radiuses.CreateData(ref data.radius);
            radiusesSqr.CreateData(ref data.radiusSqr);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();

            // The entity id serves as the slot index in every array.
            int index = entity.id;
            entities.DestroyEntity(entity);

            positions.DestroyData(index);
            targets.DestroyData(index);
            radiuses.DestroyData(index);
            radiusesSqr.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out TargetAreaEntityData data)
        {
            dependency.Complete();

            int index = entity.id;
            positions.GetData(index, out data.position);
            targets.GetData(index, out data.target);
            radiuses.GetData(index, out data.radius);
            radiusesSqr.GetData(index, out data.radiusSqr);
        }

        /// <summary>
        /// Each call rewrites count; all four calls report the same value as long as creation and
        /// removal stay in step across the arrays.
        /// </summary>
        public override void GetDataArraysUnsafe(out TargetAreaArrayData dataArray)
        {
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            targets.GetDataArray(out dataArray.targets, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            radiusesSqr.GetDataArray(out dataArray.radiusesSqr, out dataArray.count);
        }
    }
}

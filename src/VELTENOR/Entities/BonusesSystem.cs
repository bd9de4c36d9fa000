using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Bonuses lying on the floor, collected by heroes that touch them.
    /// </summary>
    public sealed class BonusesSystem : DataSystemBase<BonusEntityData, BonusArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<float> radiuses;
        private ComponentArray<BonusController> bonuses;
        private EntityArray entities;

        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            bonuses = new ComponentArray<BonusController>(capacitys);
            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            positions.Dispose();
            radiuses.Dispose();
            bonuses.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref BonusEntityData data)
        {
            dependency.Complete();
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            radiuses.CreateData(ref data.radius);
            bonuses.CreateData(data.bonus);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            int index = entity.id;
            entities.DestroyEntity(entity);
            positions.DestroyData(index);
            radiuses.DestroyData(index);
            bonuses.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out BonusEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            positions.GetData(index, out data.position);
            radiuses.GetData(index, out data.radius);
            bonuses.GetData(index, out data.bonus);
        }

        public override void GetDataArraysUnsafe(out BonusArrayData dataArray)
        {
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            bonuses.GetDataArray(out dataArray.bonuses, out dataArray.count);
        }
    }
}

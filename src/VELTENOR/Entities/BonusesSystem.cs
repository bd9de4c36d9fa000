/*
 * Keeps each bonus's position, radius and controller in three parallel arrays registered with the
 * base, so base destruction keeps them aligned.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public sealed class BonusesSystem : ArraysSystemBase<BonusEntityData, BonusArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<float> radiuses;
        private ComponentArray<BonusController> bonuses;

        public override void OnCreateManager(int capacitys)
        {
            positions = Add(new ComponentDataArray<Vector2>(capacitys));
            radiuses = Add(new ComponentDataArray<float>(capacitys));
            bonuses = Add(new ComponentArray<BonusController>(capacitys));
        }

        public override void CreateEntity(Entity entity, ref BonusEntityData data)
        {
            // Waits for any job still using the arrays before they grow.
            dependency.Complete();
            positions.CreateData(ref data.position);
            radiuses.CreateData(ref data.radius);
            bonuses.CreateData(data.bonus);
        }

        public override void GetDataArraysUnsafe(out BonusArrayData dataArray)
        {
            // All three arrays grow and shrink together, so the positions count serves for each.
            dataArray.count = positions.Count;
            dataArray.positions = positions.Array;
            dataArray.radiuses = radiuses.Array;
            dataArray.bonuses = bonuses.Array;
        }
    }
}

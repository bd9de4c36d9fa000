/*
 * Stores each obstacle's position, radius, unit and id-change callback in four index-aligned
 * arrays, appending to all four on create. Destroying an entity removes its slot in the base
 * class, and the entity now sitting at that index, if any, is told the index through its callback.
 * Units and callbacks live in managed arrays beside the native position and radius buffers.
 */
using System;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>Circles that block movement; the entity moved into a freed slot is told its new id.</summary>
    public sealed class ObstaclesSystem : ArraysSystemBase<ObstacleEntityData, ObstacleArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<float> radiuses;
        private ComponentArray<BaseArenaUnitController> units;
        private ComponentArray<Action<int>> idChangeds;

        public override void OnCreateManager(int capacitys)
        {
            positions = Add(new ComponentDataArray<Vector2>(capacitys));
            radiuses = Add(new ComponentDataArray<float>(capacitys));
            units = Add(new ComponentArray<BaseArenaUnitController>(capacitys));
            idChangeds = Add(new ComponentArray<Action<int>>(capacitys));
        }

        public override void CreateEntity(Entity entity, ref ObstacleEntityData data)
        {
            // The dependency is completed first, since an append to a full native array disposes
            // the buffer a scheduled job could still be reading.
            dependency.Complete();
            positions.CreateData(ref data.position);
            radiuses.CreateData(ref data.radius);
            units.CreateData(data.unit);
            idChangeds.CreateData(data.idChanged);
        }

        public override void DestroyEntity(Entity entity)
        {
            base.DestroyEntity(entity);
            // When the destroyed entity was the last one, the count now equals its id and nothing
            // moved, so no callback runs.
            if (entity.id < positions.Count)
            {
                // After the removal this slot holds the moved entity's callback, so it receives
                // its new id; a null callback is skipped.
                idChangeds.Array[entity.id]?.Invoke(entity.id);
            }
        }

        public override void GetDataArraysUnsafe(out ObstacleArrayData dataArray)
        {
            dataArray.count = positions.Count;
            dataArray.positions = positions.Array;
            dataArray.radiuses = radiuses.Array;
            dataArray.units = units.Array;
        }
    }
}

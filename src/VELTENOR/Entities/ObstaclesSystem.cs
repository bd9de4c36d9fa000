using System;
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Circles that block movement: arena units, turrets, the bunker (ObstaclesSystem), or what
    /// only heroes bump into (HeroObstaclesSystem). Owners may come and go in any order, so the
    /// entity moved into a freed slot is told its new id through its idChanged callback.
    /// </summary>
    public sealed class ObstaclesSystem : DataSystemBase<ObstacleEntityData, ObstacleArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<float> radiuses;
        private ComponentArray<BaseArenaUnitController> units;
        private ComponentArray<Action<int>> idChangeds;
        private EntityArray entities;

        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            units = new ComponentArray<BaseArenaUnitController>(capacitys);
            idChangeds = new ComponentArray<Action<int>>(capacitys);
            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            positions.Dispose();
            radiuses.Dispose();
            units.Dispose();
            idChangeds.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref ObstacleEntityData data)
        {
            dependency.Complete();
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            radiuses.CreateData(ref data.radius);
            units.CreateData(data.unit);
            idChangeds.CreateData(data.idChanged);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            int index = entity.id;
            entities.DestroyEntity(entity);
            positions.DestroyData(index);
            radiuses.DestroyData(index);
            units.DestroyData(index);
            idChangeds.DestroyData(index);
            if (index < positions.Count)
            {
                idChangeds.GetData(index, out Action<int> idChanged);
                idChanged?.Invoke(index);
            }
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out ObstacleEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            positions.GetData(index, out data.position);
            radiuses.GetData(index, out data.radius);
            units.GetData(index, out data.unit);
            idChangeds.GetData(index, out data.idChanged);
        }

        public override void GetDataArraysUnsafe(out ObstacleArrayData dataArray)
        {
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            units.GetDataArray(out dataArray.units, out dataArray.count);
        }
    }
}

using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// The bunker of the vault defence, the zombies' target in that mode.
    /// </summary>
    public sealed class BunkerSystem : DataSystemBase<BunkerEntityData, BunkerArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<Vector2> headings;
        private ComponentDataArray<float> speeds;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<CollisionLayer> collisionsLayers;
        private ComponentDataArray<ZombieTargetPriority> priorities;
        private ComponentDataArray<int> hashes;
        private ComponentDataArray<DamageData> damageDatas;
        private EntityArray entities;

        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            headings = new ComponentDataArray<Vector2>(capacitys);
            speeds = new ComponentDataArray<float>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            collisionsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
            priorities = new ComponentDataArray<ZombieTargetPriority>(capacitys);
            hashes = new ComponentDataArray<int>(capacitys);
            damageDatas = new ComponentDataArray<DamageData>(capacitys);
            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            positions.Dispose();
            headings.Dispose();
            speeds.Dispose();
            radiuses.Dispose();
            collisionsLayers.Dispose();
            priorities.Dispose();
            hashes.Dispose();
            damageDatas.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref BunkerEntityData data)
        {
            dependency.Complete();
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            headings.CreateData(ref data.heading);
            speeds.CreateData(ref data.speed);
            radiuses.CreateData(ref data.radius);
            collisionsLayers.CreateData(ref data.collisionLayer);
            priorities.CreateData(ref data.priority);
            hashes.CreateData(ref data.hash);
            damageDatas.CreateData(ref data.damageData);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            int index = entity.id;
            entities.DestroyEntity(entity);
            positions.DestroyData(index);
            headings.DestroyData(index);
            speeds.DestroyData(index);
            radiuses.DestroyData(index);
            collisionsLayers.DestroyData(index);
            priorities.DestroyData(index);
            hashes.DestroyData(index);
            damageDatas.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out BunkerEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            positions.GetData(index, out data.position);
            headings.GetData(index, out data.heading);
            speeds.GetData(index, out data.speed);
            radiuses.GetData(index, out data.radius);
            collisionsLayers.GetData(index, out data.collisionLayer);
            priorities.GetData(index, out data.priority);
            hashes.GetData(index, out data.hash);
            damageDatas.GetData(index, out data.damageData);
        }

        public override void GetDataArraysUnsafe(out BunkerArrayData dataArray)
        {
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            headings.GetDataArray(out dataArray.headings, out dataArray.count);
            speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
            priorities.GetDataArray(out dataArray.priorities, out dataArray.count);
            hashes.GetDataArray(out dataArray.hashes, out dataArray.count);
            damageDatas.GetDataArray(out dataArray.damageDatas, out dataArray.count);
        }
    }
}

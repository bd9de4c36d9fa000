/*
 * Keeps bunkers as eight index-aligned native arrays, one per field of BunkerEntityData, so index
 * i in every array is the same bunker. OnCreateManager allocates each array and registers it with
 * Add. CreateEntity appends one value to each array. GetDataArraysUnsafe hands the live buffers
 * out as BunkerArrayData, which zombie and damage code reads and writes in place.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public sealed class BunkerSystem : ArraysSystemBase<BunkerEntityData, BunkerArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<Vector2> headings;
        private ComponentDataArray<float> speeds;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<CollisionLayer> collisionsLayers;
        private ComponentDataArray<ZombieTargetPriority> priorities;
        private ComponentDataArray<int> hashes;
        private ComponentDataArray<DamageData> damageDatas;

        public override void OnCreateManager(int capacitys)
        {
            // ComponentDataArray copies share one Storage object, so this field and the copy given
            // to Add see the same buffer and count.
            positions = Add(new ComponentDataArray<Vector2>(capacitys));
            headings = Add(new ComponentDataArray<Vector2>(capacitys));
            speeds = Add(new ComponentDataArray<float>(capacitys));
            radiuses = Add(new ComponentDataArray<float>(capacitys));
            collisionsLayers = Add(new ComponentDataArray<CollisionLayer>(capacitys));
            priorities = Add(new ComponentDataArray<ZombieTargetPriority>(capacitys));
            hashes = Add(new ComponentDataArray<int>(capacitys));
            damageDatas = Add(new ComponentDataArray<DamageData>(capacitys));
        }

        public override void CreateEntity(Entity entity, ref BunkerEntityData data)
        {
            // The dependency is completed first because an append to a full array allocates a
            // bigger buffer and disposes the old one, which a scheduled job could still be
            // reading.
            dependency.Complete();
            // All eight arrays must get exactly one value per create; otherwise slot i would stop
            // meaning the same bunker in each array.
            positions.CreateData(ref data.position);
            headings.CreateData(ref data.heading);
            speeds.CreateData(ref data.speed);
            radiuses.CreateData(ref data.radius);
            collisionsLayers.CreateData(ref data.collisionLayer);
            priorities.CreateData(ref data.priority);
            hashes.CreateData(ref data.hash);
            damageDatas.CreateData(ref data.damageData);
        }

        public override void GetDataArraysUnsafe(out BunkerArrayData dataArray)
        {
            // Count is read from positions alone, which is valid only because every create appends
            // to all eight arrays together.
            dataArray.count = positions.Count;
            dataArray.positions = positions.Array;
            dataArray.headings = headings.Array;
            dataArray.speeds = speeds.Array;
            dataArray.radiuses = radiuses.Array;
            dataArray.collisionsLayers = collisionsLayers.Array;
            dataArray.priorities = priorities.Array;
            dataArray.hashes = hashes.Array;
            dataArray.damageDatas = damageDatas.Array;
        }
    }
}

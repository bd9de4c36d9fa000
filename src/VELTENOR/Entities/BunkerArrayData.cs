using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct BunkerArrayData : IZombiesTargetsArrayData, IDamageReceiverArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> headings;
        public NativeArray<float> speeds;
        public NativeArray<float> radiuses;
        public NativeArray<CollisionLayer> collisionsLayers;
        public NativeArray<ZombieTargetPriority> priorities;
        public NativeArray<int> hashes;
        public NativeArray<DamageData> damageDatas;

        public int Count { get { return count; } }
        public NativeArray<Vector2> Positions { get { return positions; } }
        public NativeArray<Vector2> Headings { get { return headings; } }
        public NativeArray<float> Speeds { get { return speeds; } }
        public NativeArray<float> Radiuses { get { return radiuses; } }
        public NativeArray<CollisionLayer> CollisionsLayers { get { return collisionsLayers; } }
        public NativeArray<ZombieTargetPriority> Priorities { get { return priorities; } }
        public NativeArray<int> Hashes { get { return hashes; } }
        public NativeArray<DamageData> DamageDatas { get { return damageDatas; } }
    }
}

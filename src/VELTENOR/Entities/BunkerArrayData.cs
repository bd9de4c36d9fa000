/*
 * Live views of BunkerSystem's arrays. They are exposed through both the zombie-target and
 * damage-receiver interfaces, so zombie and damage code can treat the bunker like any other body.
 */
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

        /// <summary>
        /// NativeArray is a struct over shared native memory, so these getters hand out the same
        /// buffers, and writes made through them land in BunkerSystem's storage.
        /// </summary>
        public int Count => count;
        public NativeArray<Vector2> Positions => positions;
        public NativeArray<Vector2> Headings => headings;
        public NativeArray<float> Speeds => speeds;
        public NativeArray<float> Radiuses => radiuses;
        public NativeArray<CollisionLayer> CollisionsLayers => collisionsLayers;
        public NativeArray<ZombieTargetPriority> Priorities => priorities;
        public NativeArray<int> Hashes => hashes;
        public NativeArray<DamageData> DamageDatas => damageDatas;
    }
}

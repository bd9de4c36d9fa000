/*
 * Bundles RhinosSystem's arrays, one slot per rhino in each, with count giving how many slots are
 * filled; ZombiesManager loops only up to count. The read-only properties expose the fields
 * IDamageReceiverArrayData asks for, so damage code can take rhinos as one more receiver. rhinos
 * holds the controllers by the same index, and transforms lines up with the others because
 * RhinosSystem removes from it with RemoveAtSwapBack.
 */
using Unity.Collections;
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{
    public struct RhinoArrayData : IDamageReceiverArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> headings;
        public NativeArray<Vector2> headPositions;
        public NativeArray<float> speeds;
        public NativeArray<float> radiuses;
        public NativeArray<float> preferSpeeds;
        public NativeArray<float> freezings;
        public NativeArray<float> distancesToTargetSqr;
        public NativeArray<float> maxRotationSpeeds;
        public NativeArray<float> rotationSpeedMultipliers;
        public NativeArray<float> rotationSpeeds;
        public NativeArray<Bool> lastRotationsLefts;
        public NativeArray<Bool> impacts;
        public NativeArray<Bool> impactsArenaBorder;
        public NativeArray<CollisionLayer> collisionsLayers;
        public NativeArray<int> hashes;
        public NativeArray<DamageData> damageDatas;
        public TransformAccessArray transforms;
        public RhinoBossZombieController[] rhinos;

        public int Count => count;
        public NativeArray<Vector2> Positions => positions;
        public NativeArray<float> Radiuses => radiuses;
        public NativeArray<CollisionLayer> CollisionsLayers => collisionsLayers;
        public NativeArray<int> Hashes => hashes;
        public NativeArray<DamageData> DamageDatas => damageDatas;
    }
}

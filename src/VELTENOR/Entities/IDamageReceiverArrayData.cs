/*
 * What damage code needs from a set of bodies: position, radius, layer, hash and a DamageData
 * slot, all index-aligned.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public interface IDamageReceiverArrayData
    {
        int Count { get; }
        NativeArray<Vector2> Positions { get; }
        NativeArray<float> Radiuses { get; }
        NativeArray<CollisionLayer> CollisionsLayers { get; }
        NativeArray<int> Hashes { get; }
        NativeArray<DamageData> DamageDatas { get; }
    }
}

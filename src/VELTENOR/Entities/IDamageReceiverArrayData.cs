using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Arrays of things that take damage through their DamageData slots.
    /// </summary>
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

/*
 * This is the same kind of index-aligned view as IDamageReceiverArrayData, plus headings, speeds
 * and priorities. MoveZombiesSystem picks an index with ChooseTarget and adds hits into
 * DamageDatas at that index.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>Arrays of what zombies go for: the heroes or the bunker.</summary>
    public interface IZombiesTargetsArrayData
    {
        int Count { get; }
        NativeArray<Vector2> Positions { get; }
        NativeArray<Vector2> Headings { get; }
        NativeArray<float> Speeds { get; }
        NativeArray<float> Radiuses { get; }
        NativeArray<CollisionLayer> CollisionsLayers { get; }
        NativeArray<ZombieTargetPriority> Priorities { get; }
        NativeArray<int> Hashes { get; }
        NativeArray<DamageData> DamageDatas { get; }
    }
}

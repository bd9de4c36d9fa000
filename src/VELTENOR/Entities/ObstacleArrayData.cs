/*
 * Live obstacle arrays; slot i of positions, radiuses and units is one obstacle, and only the
 * first count are valid.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct ObstacleArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<float> radiuses;
        public BaseArenaUnitController[] units;
    }
}

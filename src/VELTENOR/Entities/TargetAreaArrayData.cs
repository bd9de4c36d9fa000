/*
 * Parallel arrays of target areas, one slot per area in each, with count the number of filled
 * slots.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct TargetAreaArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> targets;
        public NativeArray<float> radiuses;
        public NativeArray<float> radiusesSqr;
    }
}

/*
 * Snapshot of the bonuses' parallel arrays; index i is one bonus in each.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct BonusArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<float> radiuses;
        public BonusController[] bonuses;
    }
}

using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct DamageArrayData
    {
        public int count;
        public NativeArray<float> times;
        public NativeArray<float> durations;
        public NativeArray<Vector2> positions;
        public NativeArray<float> radiuses;
    }
}

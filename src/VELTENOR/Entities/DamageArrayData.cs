/*
 * Views of DamageSystem's timers; entry i of both arrays is one area.
 */
using Unity.Collections;

namespace VELTENOR.Entities
{
    public struct DamageArrayData
    {
        public int count;
        public NativeArray<float> times;
        public NativeArray<float> durations;
    }
}

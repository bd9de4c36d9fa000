using Unity.Collections;

namespace VELTENOR.Entities
{
    /// <summary>Floor heights of the 81 x 81 hex grid, indexed q * 81 + r.</summary>
    public struct HexagonArrayData
    {
        public NativeArray<float> heights;
    }
}

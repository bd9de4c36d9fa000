using System;

namespace VELTENOR.Entities
{
    /// <summary>A component array that ArraysSystemBase shrinks and disposes for its system.</summary>
    public interface IComponentArray : IDisposable
    {
        int Count { get; }
        void DestroyData(int index);
    }
}

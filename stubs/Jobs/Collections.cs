// Stands in for Unity.Collections: NativeArray over a managed array, allocator options and the job field attributes.
using System;

namespace Unity.Collections
{
    public enum Allocator { Persistent }

    public enum NativeArrayOptions { UninitializedMemory, ClearMemory }

    /// <summary>Copies of the struct share one array, as copies of a NativeArray share memory.</summary>
    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] array;

        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory) { array = new T[length]; }

        public int Length => array.Length;
        public bool IsCreated => array != null;

        public T this[int index]
        {
            get => array[index];
            set => array[index] = value;
        }

        public void Dispose() => array = null;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class WriteOnlyAttribute : Attribute { }
}

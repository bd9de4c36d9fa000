using System;
using Unity.Collections;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Packed array of component values. Destroying a slot moves the last value into it, as
    /// TransformAccessArray.RemoveAtSwapBack does, so parallel arrays stay aligned. Copies of this
    /// struct share the same storage.
    /// </summary>
    public struct ComponentDataArray<T> : IDisposable where T : struct
    {
        private sealed class Storage
        {
            public NativeArray<T> array;
            public int count;
        }

        private readonly Storage storage;

        public ComponentDataArray(int capacity)
        {
            storage = new Storage { array = new NativeArray<T>(Math.Max(capacity, 1), Allocator.Persistent) };
        }

        public int Count => storage.count;

        /// <summary>
        /// Appends a value; a full array doubles its storage, so views taken before are stale.
        /// </summary>
        public void CreateData(ref T data)
        {
            if (storage.count == storage.array.Length)
            {
                var array = new NativeArray<T>(storage.array.Length * 2, Allocator.Persistent);
                for (int i = 0; i < storage.count; i++)
                {
                    array[i] = storage.array[i];
                }
                storage.array.Dispose();
                storage.array = array;
            }
            storage.array[storage.count++] = data;
        }

        /// <summary>
        /// The freed last slot keeps its old value, so a caller still looping over an older count
        /// reads the moved value again rather than garbage.
        /// </summary>
        public void DestroyData(int index)
        {
            int last = --storage.count;
            storage.array[index] = storage.array[last];
        }

        public void GetData(int index, out T data)
        {
            data = storage.array[index];
        }

        public void ChangeData(int index, ref T data)
        {
            storage.array[index] = data;
        }

        /// <summary>
        /// Gives the live storage; only the first count entries are valid.
        /// </summary>
        public void GetDataArray(out NativeArray<T> array, out int count)
        {
            array = storage.array;
            count = storage.count;
        }

        public void Dispose()
        {
            storage.array.Dispose();
            storage.count = 0;
        }
    }
}

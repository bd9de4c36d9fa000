using System;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Packed array of object references, removed by swap-back like ComponentDataArray. Copies of
    /// this struct share the same storage.
    /// </summary>
    public struct ComponentArray<T> : IDisposable where T : class
    {
        private sealed class Storage
        {
            public T[] array;
            public int count;
        }

        private readonly Storage storage;

        public ComponentArray(int capacity)
        {
            storage = new Storage { array = new T[Math.Max(capacity, 1)] };
        }

        public void CreateData(T data)
        {
            if (storage.count == storage.array.Length)
            {
                Array.Resize(ref storage.array, storage.array.Length * 2);
            }
            storage.array[storage.count++] = data;
        }

        /// <summary>
        /// The freed last slot keeps its old reference, so a caller still looping over an older
        /// count reads the moved object rather than null.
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

        public void GetDataArray(out T[] array, out int count)
        {
            array = storage.array;
            count = storage.count;
        }

        public void Dispose()
        {
            Array.Clear(storage.array, 0, storage.array.Length);
            storage.count = 0;
        }
    }
}

using Unity.Collections;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Packed component values; destroying a slot moves the last value into it, as
    /// TransformAccessArray.RemoveAtSwapBack does. Copies of this struct share the storage.
    /// </summary>
    public struct ComponentDataArray<T> : IComponentArray where T : struct
    {
        private sealed class Storage
        {
            public NativeArray<T> array;
            public int count;
        }

        private readonly Storage storage;

        public ComponentDataArray(int capacity)
        {
            storage = new Storage { array = new NativeArray<T>(System.Math.Max(capacity, 1), Allocator.Persistent) };
        }

        public int Count => storage.count;

        /// <summary>The live storage; only the first Count entries are valid.</summary>
        public NativeArray<T> Array => storage.array;

        /// <summary>A full array doubles its storage, so views taken before are stale.</summary>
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

        public void CreateData(T data)
        {
            CreateData(ref data);
        }

        public void DestroyData(int index)
        {
            storage.array[index] = storage.array[--storage.count];
        }

        public void GetData(int index, out T data)
        {
            data = storage.array[index];
        }

        public void ChangeData(int index, ref T data)
        {
            storage.array[index] = data;
        }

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

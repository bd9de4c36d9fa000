/*
 * Holds class references packed at the front of an array, with the count kept beside it in a
 * shared Storage object, so every copy of the struct sees the same array and count.
 */
namespace VELTENOR.Entities
{
    /// <summary>Packed object references, removed by swap-back like ComponentDataArray.</summary>
    public struct ComponentArray<T> : IComponentArray where T : class
    {
        private sealed class Storage
        {
            public T[] array;
            public int count;
        }

        private readonly Storage storage;

        public ComponentArray(int capacity)
        {
            // There is at least one slot, so the doubling in CreateData never stays at zero.
            storage = new Storage { array = new T[System.Math.Max(capacity, 1)] };
        }

        public int Count => storage.count;

        public T[] Array => storage.array;

        public void CreateData(T data)
        {
            if (storage.count == storage.array.Length)
            {
                // Array.Resize puts the items in a new array, so an array taken from Array or
                // GetDataArray before this point no longer sees new entries.
                System.Array.Resize(ref storage.array, storage.array.Length * 2);
            }
            storage.array[storage.count++] = data;
        }

        public void DestroyData(int index)
        {
            storage.array[index] = storage.array[--storage.count];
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
            System.Array.Clear(storage.array, 0, storage.array.Length);
            storage.count = 0;
        }
    }
}

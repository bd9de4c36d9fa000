using System;

namespace VELTENOR.Entities
{
    /// <summary>The entities of a system; an id is a slot of its packed arrays, so a count is all it keeps.</summary>
    public struct EntityArray : IDisposable
    {
        private int count;

        public EntityArray(int capacity)
        {
            count = 0;
        }

        public void CreateEntity(Entity entity)
        {
            count++;
        }

        public void DestroyEntity(Entity entity)
        {
            count--;
        }

        public bool HasEntity(Entity entity)
        {
            return entity.id >= 0 && entity.id < count;
        }

        public void Dispose()
        {
            count = 0;
        }
    }
}

using System;

namespace VELTENOR.Entities
{
    /// <summary>
    /// The entities of a system, kept in step with its component arrays: destroying one moves the
    /// last entity into the freed slot and gives it that slot's id.
    /// </summary>
    public struct EntityArray : IDisposable
    {
        private ComponentDataArray<Entity> entities;

        public EntityArray(int capacity)
        {
            entities = new ComponentDataArray<Entity>(capacity);
        }

        public void CreateEntity(Entity entity)
        {
            entities.CreateData(ref entity);
        }

        public void DestroyEntity(Entity entity)
        {
            entities.DestroyData(entity.id);
            if (entity.id < entities.Count)
            {
                entities.ChangeData(entity.id, ref entity);
            }
        }

        public bool HasEntity(Entity entity)
        {
            return entity.id >= 0 && entity.id < entities.Count;
        }

        public void Dispose()
        {
            entities.Dispose();
        }
    }
}

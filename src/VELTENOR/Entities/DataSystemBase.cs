using Unity.Jobs;

namespace VELTENOR.Entities
{
    /// <summary>
    /// A system that holds entities: one entity data in, parallel arrays out.
    /// </summary>
    public abstract class DataSystemBase<TEntityData, TArrayData> : SystemBase
    {
        /// <summary>
        /// Handle of the jobs that may still read or write the arrays.
        /// </summary>
        protected JobHandle dependency;

        public abstract void CreateEntity(Entity entity, ref TEntityData data);
        public abstract void DestroyEntity(Entity entity);
        public abstract bool HasEntity(Entity entity);
        public abstract void GetEntityData(Entity entity, out TEntityData data);
        public abstract void GetDataArraysUnsafe(out TArrayData dataArray);
    }
}

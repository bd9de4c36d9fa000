namespace VELTENOR.Entities
{
    /// <summary>A system that also answers for a single entity.</summary>
    public abstract class DataSystemBase<TEntityData, TArrayData> : ArraysSystemBase<TEntityData, TArrayData>
    {
        public abstract bool HasEntity(Entity entity);
        public abstract void GetEntityData(Entity entity, out TEntityData data);
    }
}

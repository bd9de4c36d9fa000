using System.Collections.Generic;
using Unity.Jobs;

namespace VELTENOR.Entities
{
    /// <summary>A system that holds entities: one entity data in, parallel arrays (made through Add) out.</summary>
    public abstract class ArraysSystemBase<TEntityData, TArrayData> : SystemBase
    {
        private readonly List<IComponentArray> arrays = new List<IComponentArray>();

        /// <summary>Handle of the jobs that may still read or write the arrays.</summary>
        protected JobHandle dependency;

        public abstract void CreateEntity(Entity entity, ref TEntityData data);
        public abstract void GetDataArraysUnsafe(out TArrayData dataArray);

        /// <summary>The last entity moves into the freed slot and takes its id.</summary>
        public virtual void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            foreach (IComponentArray array in arrays)
            {
                array.DestroyData(entity.id);
            }
        }

        public void DestroyAll()
        {
            for (int i = arrays[0].Count - 1; i >= 0; i--)
            {
                DestroyEntity(new Entity(i));
            }
        }

        public override void OnDestroyManager()
        {
            foreach (IComponentArray array in arrays)
            {
                array.Dispose();
            }
        }

        protected T Add<T>(T array) where T : IComponentArray
        {
            arrays.Add(array);
            return array;
        }
    }
}

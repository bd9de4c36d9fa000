using Unity.Jobs;

namespace VELTENOR.Entities
{
    public abstract class SystemBase
    {
        public abstract void OnCreateManager(int capacitys);

        /// <summary>Schedules the frame's work after inputDeps; returns the handle of the last job.</summary>
        public virtual JobHandle OnUpdate(JobHandle inputDeps)
        {
            return inputDeps;
        }

        public abstract void OnDestroyManager();
    }
}

using Unity.Jobs;

namespace VELTENOR.Entities
{
    /// <summary>
    /// A system created by SystemsManager with a capacity and updated once per frame.
    /// </summary>
    public abstract class SystemBase
    {
        public abstract void OnCreateManager(int capacitys);

        /// <summary>
        /// Schedules the frame's work after inputDeps and returns the handle of the last job.
        /// </summary>
        public virtual JobHandle OnUpdate(JobHandle inputDeps)
        {
            return inputDeps;
        }

        public abstract void OnDestroyManager();
    }
}

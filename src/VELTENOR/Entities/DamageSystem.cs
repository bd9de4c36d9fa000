/*
 * Creating an area appends a zero timer and its duration, and DestroyUnusedEntities later drops
 * every area whose timer has reached that duration. The creation-time capacity is kept so callers
 * can check IsFull and avoid growth that would dispose buffers still being read.
 */
namespace VELTENOR.Entities
{
    /// <summary>Timers of the damage areas applied, kept for their duration; UpdateDamagesSystem ages them.</summary>
    public sealed class DamageSystem : ArraysSystemBase<DamageEntityData, DamageArrayData>
    {
        private ComponentDataArray<float> times;
        private ComponentDataArray<float> durations;
        private int capacity;

        /// <summary>Areas are added while UpdateDamagesSystem holds the arrays, so they must not grow.</summary>
        public bool IsFull => times.Count >= capacity;

        public override void OnCreateManager(int capacitys)
        {
            capacity = capacitys;
            times = Add(new ComponentDataArray<float>(capacitys));
            durations = Add(new ComponentDataArray<float>(capacitys));
        }

        public override void CreateEntity(Entity entity, ref DamageEntityData data)
        {
            dependency.Complete();
            times.CreateData(0);
            durations.CreateData(ref data.duration);
        }

        public override void GetDataArraysUnsafe(out DamageArrayData dataArray)
        {
            dataArray.count = times.Count;
            dataArray.times = times.Array;
            dataArray.durations = durations.Array;
        }

        public void DestroyUnusedEntities()
        {
            GetDataArraysUnsafe(out DamageArrayData data);
            // The loop runs backwards because destroying slot i refills it with the last area;
            // going down, that area has already been checked and kept.
            for (int i = data.count - 1; i >= 0; i--)
            {
                // The >= test means an area ends at exactly its duration; for example, time 0.5
                // against duration 0.5 is destroyed, and duration 0 goes on the first check.
                if (data.times[i] >= data.durations[i])
                {
                    DestroyEntity(new Entity(i));
                }
            }
        }
    }
}

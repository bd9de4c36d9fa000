// Stands in for Unity.Jobs and UnityEngine.Jobs: a scheduled job runs at once on the calling thread.
using System;
using System.Collections.Generic;

namespace Unity.Jobs
{
    public struct JobHandle
    {
        /// <summary>Nothing to wait for: jobs run in Schedule.</summary>
        public void Complete() { }
    }

    public interface IJobParallelFor
    {
        void Execute(int index);
    }

    public static class IJobParallelForExtensions
    {
        /// <summary>
        /// Runs every index in order at once and ignores innerloopBatchCount and dependsOn, which
        /// Unity uses to batch work across worker threads and to wait for another job.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default) where T : struct, IJobParallelFor
        {
            for (int i = 0; i < arrayLength; i++) jobData.Execute(i);
            return default;
        }
    }
}

namespace UnityEngine.Jobs
{
    /// <summary>A list of transforms; copies of the struct share the list.</summary>
    public struct TransformAccessArray : IDisposable
    {
        private List<Transform> transforms;

        public TransformAccessArray(int capacity) { transforms = new List<Transform>(capacity); }

        public int length => transforms.Count;

        public Transform this[int index]
        {
            get => transforms[index];
            set => transforms[index] = value;
        }

        public void Add(Transform transform) => transforms.Add(transform);

        public void RemoveAtSwapBack(int index)
        {
            transforms[index] = transforms[transforms.Count - 1];
            transforms.RemoveAt(transforms.Count - 1);
        }

        public void Dispose() => transforms = null;
    }

    public struct TransformAccess
    {
        private readonly Transform transform;

        internal TransformAccess(Transform transform) { this.transform = transform; }

        public Vector3 localPosition { get => transform.localPosition; set => transform.localPosition = value; }
        public Quaternion localRotation { get => transform.localRotation; set => transform.localRotation = value; }
    }

    public interface IJobParallelForTransform
    {
        void Execute(int index, TransformAccess transform);
    }

    public static class IJobParallelForTransformExtensions
    {
        public static Unity.Jobs.JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, Unity.Jobs.JobHandle dependsOn = default) where T : struct, IJobParallelForTransform
        {
            for (int i = 0; i < transforms.length; i++) jobData.Execute(i, new TransformAccess(transforms[i]));
            return default;
        }
    }
}

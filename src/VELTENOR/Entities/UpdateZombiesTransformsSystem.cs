/*
 * Schedules parallel transform jobs that place each zombie and then each rhino in the scene from
 * its 2D position and heading, raised to the height of the hex cell it stands in. The rhino job
 * depends on the zombie job, and the returned handle covers both. When a group is empty, no job is
 * scheduled for it and the incoming handle passes through.
 */
using UnityEngine;
using UnityEngine.Jobs;
using Unity.Collections;
using Unity.Jobs;

namespace VELTENOR.Entities
{
    public class UpdateZombiesTransformsSystem : SystemBase
    {
        public override void OnCreateManager(int capacitys)
        {
            // nothing
        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            JobHandle job = UpdateZombiesTransform(inputDeps);
            // Chained on the zombie handle, so the two jobs run one after the other instead of in
            // parallel.
            job = UpdateRhinosTransform(job);

            return job;
        }

        public override void OnDestroyManager()
        {
            // nothing
        }

        private JobHandle UpdateZombiesTransform(JobHandle inputDeps)
        {
            ZombieArrayData zombiesArrayData;
            SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out zombiesArrayData);

            HexagonArrayData pathArrayData;
            HexManager.Instance.GetHexesDataArraysUnsafe(out pathArrayData);

            if (zombiesArrayData.count > 0)
            {
                UpdateTransformJob setPositionJob = new UpdateTransformJob
                {
                    positions = zombiesArrayData.positions,
                    headings = zombiesArrayData.headings,
                    hexHeights = pathArrayData.heights
                };

                return setPositionJob.Schedule(zombiesArrayData.transforms, inputDeps);
            }

            return inputDeps;
        }

        private JobHandle UpdateRhinosTransform(JobHandle inputDeps)
        {
            RhinoArrayData rhinosArrayData;
            SystemsManager.Instance.RhinosSystem.GetDataArraysUnsafe(out rhinosArrayData);

            HexagonArrayData pathArrayData;
            HexManager.Instance.GetHexesDataArraysUnsafe(out pathArrayData);

            if (rhinosArrayData.count > 0)
            {
                UpdateTransformJob setPositionJob = new UpdateTransformJob
                {
                    positions = rhinosArrayData.positions,
                    headings = rhinosArrayData.headings,
                    hexHeights = pathArrayData.heights
                };

                return setPositionJob.Schedule(rhinosArrayData.transforms, inputDeps);
            }

            return inputDeps;
        }

        private struct UpdateTransformJob : IJobParallelForTransform
        {
            [ReadOnly]
            public NativeArray<Vector2> positions;
            [ReadOnly]
            public NativeArray<Vector2> headings;
            [ReadOnly]
            public NativeArray<float> hexHeights;

            public void Execute(int index, TransformAccess transform)
            {
                Vector2 pos = positions[index];
                Vector2 head = headings[index];
                float newHeight = 0f;

                // Converts the position to hex grid coordinates; cells outside 0 to GridSize on
                // either axis keep height 0.
                Vector2 pathPos = HexTools.PosToQR(pos);

                if (pathPos.x >= 0 && pathPos.y >= 0 && pathPos.x < HexTools.GridSize && pathPos.y < HexTools.GridSize)
                {
                    // Heights are stored row by row at index x times GridSize plus y; for example,
                    // with GridSize 10, cell (3,4) reads index 34.
                    newHeight = hexHeights[(int)pathPos.x * HexTools.GridSize + (int)pathPos.y];
                }

                transform.localPosition = MathTools.XAY(pos, newHeight);
                // Atan2(x, y) measures yaw from the forward axis, so heading (0,1) gives 0 degrees
                // and (1,0) gives 90.
                transform.localRotation = Quaternion.Euler(0f, Mathf.Rad2Deg * Mathf.Atan2(head.x, head.y), 0f);
            }
        }
    }
}

/*
 * Supplies the positions zombies steer toward, taken from either the bunker or the heroes
 * depending on TargetType. Each update schedules a parallel job that copies the real target
 * positions into targetPositions while zombies can see. While they cannot see, the job writes a
 * fake position instead: the real one rotated by a random angle, then swept forward by up to 90
 * degrees over each scramble interval. GetDataArraysUnsafe() wraps the chosen target data around
 * these positions, so other systems get the fake positions together with the real headings, speeds
 * and radii. The static timer and position cache are shared by all instances and every job run.
 */
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using System.Collections.Generic;

namespace VELTENOR.Entities
{
    /// <summary>Цели зомби.</summary>
    public sealed class ZombiesTargetsSystem : DataSystemBase<Vector2, NativeArray<Vector2>>
    {
        /// <summary>
        /// Starts at the interval length, so the first update without sight is already due for a
        /// scramble.
        /// </summary>
        private static float timeSinceLastPositionScramble = 5f;
        private static float timeIntervalBetweenScrambles = 5f;
        /// <summary>
        /// Rotated base position for each target index, kept between frames so the sweep continues
        /// from the same base until the next scramble.
        /// </summary>
        private static Dictionary<int, Vector2> cachedPositions = new Dictionary<int, Vector2>();

        private struct GenerateFakePositionJob : IJobParallelFor
        {
            [ReadOnly]
            public NativeArray<Vector2> positions;

            public bool ableSee;
            public float timeElapsed;
            public float timeThreshold;
            public float sweptAngleInDegrees;
            public float randomAngleInDegrees;

            [WriteOnly]
            public NativeArray<Vector2> positionOverrides;

            public void Execute(int index)
            {
                if (!ableSee)
                {
                    // A new base is chosen when the interval is over, or when this index has no
                    // base yet, such as on the first frame without sight.
                    if (timeElapsed >= timeThreshold || !cachedPositions.ContainsKey(index))
                    {
                        // Resetting the shared timer starts a new interval on the next update;
                        // this run still uses the old timeElapsed, so Lerp's clamped t of 1 gives
                        // the full 90-degree sweep once.
                        timeSinceLastPositionScramble = 0;
                        float randomAngleInRadians = randomAngleInDegrees * Mathf.Deg2Rad;
                        // Every index rescrambled in one update gets the same random angle,
                        // because it is drawn once per OnUpdate.
                        cachedPositions[index] = MathTools.Rotate(positions[index], randomAngleInRadians);
                    }

                    // Lerp clamps t to the range 0 to 1; for example, 2.5 s into a 5 s interval
                    // gives 45 degrees.
                    float forwardAngleInDegrees = Mathf.Lerp(0f, sweptAngleInDegrees, timeElapsed / timeThreshold);
                    float forwardAngleInRadians = forwardAngleInDegrees * Mathf.Deg2Rad;
                    positionOverrides[index] = MathTools.Rotate(cachedPositions[index], forwardAngleInRadians);
                }
                else
                {
                    // While zombies can see, the real position is copied through unchanged.
                    positionOverrides[index] = positions[index];
                }
            }
        }

        /// <summary>
        /// Pairs the override positions with every other array from the original target data; as
        /// NativeArray structs they point at the same native buffers.
        /// </summary>
        public struct TargetArrayData : IZombiesTargetsArrayData, IDamageReceiverArrayData
        {
            public int count;
            public NativeArray<Vector2> positions;
            public NativeArray<Vector2> headings;
            public NativeArray<float> speeds;
            public NativeArray<float> radiuses;
            public NativeArray<CollisionLayer> collisionsLayers;
            public NativeArray<ZombieTargetPriority> priorities;
            public NativeArray<int> hashes;
            public NativeArray<DamageData> damageDatas;

            #region IZombiesTargetsArrayData
            public int Count { get { return count; } }
            public NativeArray<Vector2> Positions { get { return positions; } }
            public NativeArray<Vector2> Headings { get { return headings; } }
            public NativeArray<float> Speeds { get { return speeds; } }
            public NativeArray<float> Radiuses { get { return radiuses; } }
            public NativeArray<CollisionLayer> CollisionsLayers { get { return collisionsLayers; } }
            public NativeArray<ZombieTargetPriority> Priorities { get { return priorities; } }
            public NativeArray<int> Hashes { get { return hashes; } }
            public NativeArray<DamageData> DamageDatas { get { return damageDatas; } }
            #endregion

            public TargetArrayData(NativeArray<Vector2> positionOverrides, IZombiesTargetsArrayData originalTargetData)
            {
                // The count comes from the original data, so positionOverrides must have at least
                // that many entries.
                this.count = originalTargetData.Count;
                this.positions = positionOverrides;
                this.headings = originalTargetData.Headings;
                this.speeds = originalTargetData.Speeds;
                this.radiuses = originalTargetData.Radiuses;
                this.collisionsLayers = originalTargetData.CollisionsLayers;
                this.priorities = originalTargetData.Priorities;
                this.hashes = originalTargetData.Hashes;
                this.damageDatas = originalTargetData.DamageDatas;
            }
        }

        private NativeArray<Vector2> targetPositions;

        public ZombieTargetType TargetType { get; set; }

        public override void OnCreateManager(int capacitys)
        {
            // Uninitialized memory: a slot holds arbitrary values until CreateEntity or the job
            // writes it.
            targetPositions = new NativeArray<Vector2>(capacitys, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
        }

        public override void OnDestroyManager()
        {
            targetPositions.Dispose();
        }

        public IZombiesTargetsArrayData GetDataArraysUnsafe()
        {
            IZombiesTargetsArrayData targetArrayData;

            // Uses the same target selection as OnUpdate, so the wrapper matches the data the job
            // last used as long as TargetType has not changed in between.
            if (TargetType == ZombieTargetType.Bunker)
            {
                BunkerArrayData bunkerArrayData;
                SystemsManager.Instance.BunkerSystem.GetDataArraysUnsafe(out bunkerArrayData);
                targetArrayData = bunkerArrayData;
            }
            else
            {
                HeroArrayData heroArrayData;
                SystemsManager.Instance.HeroesSystem.GetDataArraysUnsafe(out heroArrayData);
                targetArrayData = heroArrayData;
            }

            return new TargetArrayData(targetPositions, targetArrayData);
        }

        public override void CreateEntity(Entity entity, ref Vector2 data)
        {
            dependency.Complete();

            int index = entity.id;
            // The entity id serves directly as the slot index.
            targetPositions[index] = data;
        }

        public override void DestroyEntity(Entity entity)
        {
            // Only waits for jobs; the slot keeps its last value.
            dependency.Complete();
        }

        public override bool HasEntity(Entity entity)
        {
            // Any id within the allocated capacity counts as present, whether or not it was
            // created.
            return (targetPositions.Length > entity.id);
        }

        public override void GetEntityData(Entity entity, out Vector2 data)
        {
            dependency.Complete();            
            data = targetPositions[entity.id];
        }

        public override void GetDataArraysUnsafe(out NativeArray<Vector2> dataArrays)
        {
            // Returns the override buffer itself without waiting for the job that writes it.
            dataArrays = targetPositions;
        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            base.OnUpdate(inputDeps);

            IZombiesTargetsArrayData targetArrayData;

            if (TargetType == ZombieTargetType.Bunker)
            {
                BunkerArrayData bunkerArrayData;
                SystemsManager.Instance.BunkerSystem.GetDataArraysUnsafe(out bunkerArrayData);
                targetArrayData = bunkerArrayData;
            }
            else
            {
                HeroArrayData heroArrayData;
                SystemsManager.Instance.HeroesSystem.GetDataArraysUnsafe(out heroArrayData);
                targetArrayData = heroArrayData;
            }

            // Advanced on the main thread every update; the job reads this value and may set it
            // back to 0.
            timeSinceLastPositionScramble += Time.deltaTime;

            GenerateFakePositionJob job = new GenerateFakePositionJob
            {
                ableSee = ZombiesManager.Instance.AbleSee,
                positions = targetArrayData.Positions,
                positionOverrides = targetPositions,
                sweptAngleInDegrees = 90f,
                randomAngleInDegrees = Random.Range(0f, 360f),
                timeElapsed = timeSinceLastPositionScramble,
                timeThreshold = timeIntervalBetweenScrambles
            };

            // One job index per target, in batches of 64, chained after inputDeps; the returned
            // handle lets later readers of targetPositions wait for it.
            return job.Schedule(targetArrayData.Count, 64, inputDeps);
        }
    }
}

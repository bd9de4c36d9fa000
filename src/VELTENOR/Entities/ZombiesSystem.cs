/*
 * Holds every zombie's simulation data as parallel component arrays indexed by entity id, together
 * with its transform for job access and its controller object, and exposes them as
 * ZombieArrayData. OnCreateManager allocates every array at one capacity and sets the speed
 * multiplier to 1; OnDestroyManager releases them. Creating, destroying, reading and moving an
 * entity first complete the pending job dependency, so no scheduled job still holds the arrays.
 * GetDataArraysUnsafe returns the arrays without waiting, and other systems use it to read and
 * write zombie data in bulk.
 */
using UnityEngine;
using UnityEngine.Jobs;
using Unity.Collections;

namespace VELTENOR.Entities
{
    /// <summary>Обновление данных зомби.</summary>
    public struct ZombieArrayData : IDamageReceiverArrayData
    {
        /// <summary>
        /// The number of entries in use; loops elsewhere read each array only from 0 up to count.
        /// </summary>
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> headings;
        public NativeArray<float> speeds;
        public NativeArray<float> radiuses;
        public NativeArray<float> preferSpeeds;
        public NativeArray<float> freezings;
        /// <summary>
        /// Squared distance to the current target, which can be compared against squared radii
        /// without taking a square root.
        /// </summary>
        public NativeArray<float> distancesToTargetSqr;
        public NativeArray<CollisionLayer> collisionsLayers;
        public NativeArray<int> hashes;
        /// <summary>
        /// Damage collected for each zombie during a frame; UpdateZombiesSystem applies it and then
        /// resets it.
        /// </summary>
        public NativeArray<DamageData> damageDatas;

        /// <summary>
        /// Kept as a TransformAccessArray so that parallel transform jobs can move each zombie by
        /// the same index as its data.
        /// </summary>
        public TransformAccessArray transforms;
        /// <summary>
        /// Controller objects, one per slot, for work that must run on the main thread.
        /// </summary>
        public BaseZombieController[] zombies;

        #region IDamageReceiverArrayData
        /// <summary>
        /// These interface members return the same fields, so damage code can treat zombies like
        /// any other damage receiver.
        /// </summary>
        public int Count { get { return count; } }
        public NativeArray<Vector2> Positions { get { return positions; } }
        public NativeArray<float> Radiuses { get { return radiuses; } }
        public NativeArray<CollisionLayer> CollisionsLayers { get { return collisionsLayers; } }
        public NativeArray<int> Hashes { get { return hashes; } }
        public NativeArray<DamageData> DamageDatas { get { return damageDatas; } }
        #endregion
    }

    /// <summary>Зомби.</summary>
    public sealed class ZombiesSystem : DataSystemBase<ZombieEntityInitData, ZombieArrayData>
    {
        /// <summary>
        /// Slot i in every array belongs to the same zombie; create and destroy touch all of them
        /// together.
        /// </summary>
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<Vector2> headings;
        private ComponentDataArray<float> speeds;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<float> preferSpeeds;
        private ComponentDataArray<float> freezings;
        private ComponentDataArray<float> distancesToTargetSqr;
        private ComponentDataArray<CollisionLayer> collisionsLayers;
        private ComponentDataArray<int> hashes;
        private ComponentDataArray<DamageData> damageDatas;

        private TransformAccessArray transforms;
        private ComponentArray<BaseZombieController> zombies;
        private EntityArray entities;

        private float speedMultiplier;
        public float SpeedMultiplier { get { return speedMultiplier; } set { speedMultiplier = value; } }

        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            headings = new ComponentDataArray<Vector2>(capacitys);
            speeds = new ComponentDataArray<float>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            preferSpeeds = new ComponentDataArray<float>(capacitys);
            freezings = new ComponentDataArray<float>(capacitys);
            distancesToTargetSqr = new ComponentDataArray<float>(capacitys);
            collisionsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
            hashes = new ComponentDataArray<int>(capacitys);
            damageDatas = new ComponentDataArray<DamageData>(capacitys);

            transforms = new TransformAccessArray(capacitys);
            zombies = new ComponentArray<BaseZombieController>(capacitys);
            entities = new EntityArray(capacitys);

            // Set to 1 each time the manager is created.
            speedMultiplier = 1f;
        }

        public override void OnDestroyManager()
        {
            positions.Dispose();
            headings.Dispose();
            speeds.Dispose();
            radiuses.Dispose();
            preferSpeeds.Dispose();
            freezings.Dispose();
            distancesToTargetSqr.Dispose();
            collisionsLayers.Dispose();
            hashes.Dispose();
            damageDatas.Dispose();
            transforms.Dispose();
            zombies.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref ZombieEntityInitData data)
        {
            // Blocks until scheduled jobs finish, so no running job reads the arrays while they
            // change.
            dependency.Complete();
            entities.CreateEntity(entity);

            positions.CreateData(ref data.position);
            headings.CreateData(ref data.heading);
            speeds.CreateData(ref data.speed);
            radiuses.CreateData(ref data.radius);
            preferSpeeds.CreateData(ref data.preferSpeed);
            freezings.CreateData(ref data.freezing);
            distancesToTargetSqr.CreateData(ref data.distanceToTargetSqr);
            collisionsLayers.CreateData(ref data.collisionLayer);
            hashes.CreateData(ref data.hash);
            damageDatas.CreateData(ref data.damageData);
            // The transform and the controller are added after the component data, in the same
            // order as on destroy.
            transforms.Add(data.transform);
            zombies.CreateData(data.zombie);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();

            // The entity id serves as the slot index in every array.
            int index = entity.id;
            entities.DestroyEntity(entity);

            positions.DestroyData(index);
            headings.DestroyData(index);
            speeds.DestroyData(index);
            radiuses.DestroyData(index);
            preferSpeeds.DestroyData(index);
            freezings.DestroyData(index);
            distancesToTargetSqr.DestroyData(index);
            collisionsLayers.DestroyData(index);
            hashes.DestroyData(index);
            damageDatas.DestroyData(index);
            // RemoveAtSwapBack moves the last transform into the freed index, so the transforms
            // stay aligned with the other arrays only if their DestroyData does the same.
            transforms.RemoveAtSwapBack(index);
            zombies.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out ZombieEntityInitData data)
        {
            dependency.Complete();

            int index = entity.id;
            positions.GetData(index, out data.position);
            headings.GetData(index, out data.heading);
            speeds.GetData(index, out data.speed);
            radiuses.GetData(index, out data.radius);
            preferSpeeds.GetData(index, out data.preferSpeed);
            freezings.GetData(index, out data.freezing);
            distancesToTargetSqr.GetData(index, out data.distanceToTargetSqr);
            collisionsLayers.GetData(index, out data.collisionLayer);
            hashes.GetData(index, out data.hash);
            damageDatas.GetData(index, out data.damageData);

            // The transform is read directly from the access array at the same index.
            data.transform = transforms[index];
            zombies.GetData(index, out data.zombie);
        }

        /// <summary>
        /// No dependency is completed here, so the arrays may still be in use by scheduled jobs;
        /// UpdateZombiesTransformsSystem, for example, schedules its job on the incoming handle.
        /// </summary>
        public override void GetDataArraysUnsafe(out ZombieArrayData dataArray)
        {
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            headings.GetDataArray(out dataArray.headings, out dataArray.count);
            speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            preferSpeeds.GetDataArray(out dataArray.preferSpeeds, out dataArray.count);
            freezings.GetDataArray(out dataArray.freezings, out dataArray.count);
            distancesToTargetSqr.GetDataArray(out dataArray.distancesToTargetSqr, out dataArray.count);
            collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
            hashes.GetDataArray(out dataArray.hashes, out dataArray.count);
            damageDatas.GetDataArray(out dataArray.damageDatas, out dataArray.count);

            // The same TransformAccessArray is handed over, so jobs scheduled on it move the
            // actual zombie transforms.
            dataArray.transforms = transforms;
            // Each call rewrites count, and this last one leaves the controllers' count.
            zombies.GetDataArray(out dataArray.zombies, out dataArray.count);
        }

        public void ChangeEntityPosition(Entity entity, ref Vector2 position)
        {
            dependency.Complete();

            int index = entity.id;
            // Only the position is changed; heading, speed and the transform are left to later
            // updates.
            positions.ChangeData(index, ref position);
        }
    }
}

using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Rhino bosses: zombies that charge along their heading and turn at a limited rate.
    /// </summary>
    public sealed class RhinosSystem : DataSystemBase<RhinoEntityData, RhinoArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<Vector2> headings;
        private ComponentDataArray<Vector2> headPositions;
        private ComponentDataArray<float> speeds;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<float> preferSpeeds;
        private ComponentDataArray<float> freezings;
        private ComponentDataArray<float> distancesToTargetSqr;
        private ComponentDataArray<float> maxRotationSpeeds;
        private ComponentDataArray<float> rotationSpeedMultipliers;
        private ComponentDataArray<float> rotationSpeeds;
        private ComponentDataArray<Bool> lastRotationsLefts;
        private ComponentDataArray<Bool> impacts;
        private ComponentDataArray<Bool> impactsArenaBorder;
        private ComponentDataArray<CollisionLayer> collisionsLayers;
        private ComponentDataArray<int> hashes;
        private ComponentDataArray<DamageData> damageDatas;
        private TransformAccessArray transforms;
        private ComponentArray<RhinoBossZombieController> rhinos;
        private EntityArray entities;

        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            headings = new ComponentDataArray<Vector2>(capacitys);
            headPositions = new ComponentDataArray<Vector2>(capacitys);
            speeds = new ComponentDataArray<float>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            preferSpeeds = new ComponentDataArray<float>(capacitys);
            freezings = new ComponentDataArray<float>(capacitys);
            distancesToTargetSqr = new ComponentDataArray<float>(capacitys);
            maxRotationSpeeds = new ComponentDataArray<float>(capacitys);
            rotationSpeedMultipliers = new ComponentDataArray<float>(capacitys);
            rotationSpeeds = new ComponentDataArray<float>(capacitys);
            lastRotationsLefts = new ComponentDataArray<Bool>(capacitys);
            impacts = new ComponentDataArray<Bool>(capacitys);
            impactsArenaBorder = new ComponentDataArray<Bool>(capacitys);
            collisionsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
            hashes = new ComponentDataArray<int>(capacitys);
            damageDatas = new ComponentDataArray<DamageData>(capacitys);
            transforms = new TransformAccessArray(capacitys);
            rhinos = new ComponentArray<RhinoBossZombieController>(capacitys);
            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            positions.Dispose();
            headings.Dispose();
            headPositions.Dispose();
            speeds.Dispose();
            radiuses.Dispose();
            preferSpeeds.Dispose();
            freezings.Dispose();
            distancesToTargetSqr.Dispose();
            maxRotationSpeeds.Dispose();
            rotationSpeedMultipliers.Dispose();
            rotationSpeeds.Dispose();
            lastRotationsLefts.Dispose();
            impacts.Dispose();
            impactsArenaBorder.Dispose();
            collisionsLayers.Dispose();
            hashes.Dispose();
            damageDatas.Dispose();
            transforms.Dispose();
            rhinos.Dispose();
            entities.Dispose();
        }

        /// <summary>
        /// A new rhino stands still, unfrozen, with no impact and its target unknown.
        /// </summary>
        public override void CreateEntity(Entity entity, ref RhinoEntityData data)
        {
            dependency.Complete();
            float zero = 0;
            float one = 1;
            float far = float.MaxValue;
            Bool no = Bool.False;
            CollisionLayer layer = CollisionLayer.Zombie;
            DamageData damageData = Tools.defaultDamageData;
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            headings.CreateData(ref data.heading);
            headPositions.CreateData(ref data.position);
            speeds.CreateData(ref zero);
            radiuses.CreateData(ref data.radius);
            preferSpeeds.CreateData(ref data.preferSpeed);
            freezings.CreateData(ref one);
            distancesToTargetSqr.CreateData(ref far);
            maxRotationSpeeds.CreateData(ref data.maxRotationSpeed);
            rotationSpeedMultipliers.CreateData(ref one);
            rotationSpeeds.CreateData(ref zero);
            lastRotationsLefts.CreateData(ref no);
            impacts.CreateData(ref no);
            impactsArenaBorder.CreateData(ref no);
            collisionsLayers.CreateData(ref layer);
            hashes.CreateData(ref data.hash);
            damageDatas.CreateData(ref damageData);
            transforms.Add(data.transform);
            rhinos.CreateData(data.rhino);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            int index = entity.id;
            entities.DestroyEntity(entity);
            positions.DestroyData(index);
            headings.DestroyData(index);
            headPositions.DestroyData(index);
            speeds.DestroyData(index);
            radiuses.DestroyData(index);
            preferSpeeds.DestroyData(index);
            freezings.DestroyData(index);
            distancesToTargetSqr.DestroyData(index);
            maxRotationSpeeds.DestroyData(index);
            rotationSpeedMultipliers.DestroyData(index);
            rotationSpeeds.DestroyData(index);
            lastRotationsLefts.DestroyData(index);
            impacts.DestroyData(index);
            impactsArenaBorder.DestroyData(index);
            collisionsLayers.DestroyData(index);
            hashes.DestroyData(index);
            damageDatas.DestroyData(index);
            transforms.RemoveAtSwapBack(index);
            rhinos.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out RhinoEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            positions.GetData(index, out data.position);
            headings.GetData(index, out data.heading);
            radiuses.GetData(index, out data.radius);
            preferSpeeds.GetData(index, out data.preferSpeed);
            maxRotationSpeeds.GetData(index, out data.maxRotationSpeed);
            hashes.GetData(index, out data.hash);
            data.transform = transforms[index];
            rhinos.GetData(index, out data.rhino);
        }

        public override void GetDataArraysUnsafe(out RhinoArrayData dataArray)
        {
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            headings.GetDataArray(out dataArray.headings, out dataArray.count);
            headPositions.GetDataArray(out dataArray.headPositions, out dataArray.count);
            speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            preferSpeeds.GetDataArray(out dataArray.preferSpeeds, out dataArray.count);
            freezings.GetDataArray(out dataArray.freezings, out dataArray.count);
            distancesToTargetSqr.GetDataArray(out dataArray.distancesToTargetSqr, out dataArray.count);
            maxRotationSpeeds.GetDataArray(out dataArray.maxRotationSpeeds, out dataArray.count);
            rotationSpeedMultipliers.GetDataArray(out dataArray.rotationSpeedMultipliers, out dataArray.count);
            rotationSpeeds.GetDataArray(out dataArray.rotationSpeeds, out dataArray.count);
            lastRotationsLefts.GetDataArray(out dataArray.lastRotationsLefts, out dataArray.count);
            impacts.GetDataArray(out dataArray.impacts, out dataArray.count);
            impactsArenaBorder.GetDataArray(out dataArray.impactsArenaBorder, out dataArray.count);
            collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
            hashes.GetDataArray(out dataArray.hashes, out dataArray.count);
            damageDatas.GetDataArray(out dataArray.damageDatas, out dataArray.count);
            dataArray.transforms = transforms;
            rhinos.GetDataArray(out dataArray.rhinos, out dataArray.count);
        }
    }
}

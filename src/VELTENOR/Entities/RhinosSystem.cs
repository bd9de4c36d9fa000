/*
 * Stores each rhino's movement, turning, collision and damage state in parallel arrays indexed by
 * entity slot, plus a TransformAccessArray of their transforms and an array of their controllers.
 * ZombiesManager.SpawnRhino reads count, takes it as the new rhino's EntityId and calls
 * CreateEntity, which appends to every array. ZombiesManager.Release calls DestroyEntity and then
 * reads the arrays again to fix the id of the rhino moved into the freed slot. GetDataArraysUnsafe
 * hands the arrays out as one RhinoArrayData.
 */
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{
    public sealed class RhinosSystem : ArraysSystemBase<RhinoEntityData, RhinoArrayData>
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
        /// <summary>
        /// transforms is not passed through Add, so this class disposes it in OnDestroyManager and
        /// removes from it in DestroyEntity itself.
        /// </summary>
        private TransformAccessArray transforms;
        private ComponentArray<RhinoBossZombieController> rhinos;

        public override void OnCreateManager(int capacitys)
        {
            positions = Add(new ComponentDataArray<Vector2>(capacitys));
            headings = Add(new ComponentDataArray<Vector2>(capacitys));
            headPositions = Add(new ComponentDataArray<Vector2>(capacitys));
            speeds = Add(new ComponentDataArray<float>(capacitys));
            radiuses = Add(new ComponentDataArray<float>(capacitys));
            preferSpeeds = Add(new ComponentDataArray<float>(capacitys));
            freezings = Add(new ComponentDataArray<float>(capacitys));
            distancesToTargetSqr = Add(new ComponentDataArray<float>(capacitys));
            maxRotationSpeeds = Add(new ComponentDataArray<float>(capacitys));
            rotationSpeedMultipliers = Add(new ComponentDataArray<float>(capacitys));
            rotationSpeeds = Add(new ComponentDataArray<float>(capacitys));
            lastRotationsLefts = Add(new ComponentDataArray<Bool>(capacitys));
            impacts = Add(new ComponentDataArray<Bool>(capacitys));
            impactsArenaBorder = Add(new ComponentDataArray<Bool>(capacitys));
            collisionsLayers = Add(new ComponentDataArray<CollisionLayer>(capacitys));
            hashes = Add(new ComponentDataArray<int>(capacitys));
            damageDatas = Add(new ComponentDataArray<DamageData>(capacitys));
            transforms = new TransformAccessArray(capacitys);
            rhinos = Add(new ComponentArray<RhinoBossZombieController>(capacitys));
        }

        public override void OnDestroyManager()
        {
            base.OnDestroyManager();
            transforms.Dispose();
        }

        public override void CreateEntity(Entity entity, ref RhinoEntityData data)
        {
            // dependency is completed before any array grows, so no earlier scheduled work still
            // uses the arrays during the appends.
            dependency.Complete();
            positions.CreateData(ref data.position);
            headings.CreateData(ref data.heading);
            // The head starts at the body position, and speed starts at 0, so a new rhino begins
            // at rest.
            headPositions.CreateData(ref data.position);
            speeds.CreateData(0);
            radiuses.CreateData(ref data.radius);
            preferSpeeds.CreateData(ref data.preferSpeed);
            // A freezings value of 1 is the unfrozen factor that ZombiesManager's
            // FreezingRecoverySpeed brings frozen units back to, and rotationSpeedMultipliers at 1
            // leaves the turning rate at maxRotationSpeed.
            freezings.CreateData(1);
            // float.MaxValue as the squared distance means any real target found later is nearer.
            distancesToTargetSqr.CreateData(float.MaxValue);
            maxRotationSpeeds.CreateData(ref data.maxRotationSpeed);
            rotationSpeedMultipliers.CreateData(1);
            rotationSpeeds.CreateData(0);
            lastRotationsLefts.CreateData(Bool.False);
            impacts.CreateData(Bool.False);
            impactsArenaBorder.CreateData(Bool.False);
            // A live rhino collides as Zombie; ZombiesManager.OnZombieDied sets its slot to None.
            collisionsLayers.CreateData(CollisionLayer.Zombie);
            hashes.CreateData(ref data.hash);
            damageDatas.CreateData(Tools.defaultDamageData);
            transforms.Add(data.transform);
            rhinos.CreateData(data.rhino);
        }

        public override void DestroyEntity(Entity entity)
        {
            base.DestroyEntity(entity);
            // RemoveAtSwapBack moves the last transform into entity.id, and the other arrays must
            // shift the same way for slots to stay matched. Example: with rhinos at 0, 1 and 2,
            // destroying 0 puts rhino 2's transform at 0, and ZombiesManager.Release then sets
            // that rhino's EntityId to 0.
            transforms.RemoveAtSwapBack(entity.id);
        }

        public override void GetDataArraysUnsafe(out RhinoArrayData dataArray)
        {
            // count is an int copied here, so a caller that creates or destroys a rhino fetches
            // the arrays again instead of reusing this struct, as ZombiesManager.Release does.
            dataArray.count = positions.Count;
            dataArray.positions = positions.Array;
            dataArray.headings = headings.Array;
            dataArray.headPositions = headPositions.Array;
            dataArray.speeds = speeds.Array;
            dataArray.radiuses = radiuses.Array;
            dataArray.preferSpeeds = preferSpeeds.Array;
            dataArray.freezings = freezings.Array;
            dataArray.distancesToTargetSqr = distancesToTargetSqr.Array;
            dataArray.maxRotationSpeeds = maxRotationSpeeds.Array;
            dataArray.rotationSpeedMultipliers = rotationSpeedMultipliers.Array;
            dataArray.rotationSpeeds = rotationSpeeds.Array;
            dataArray.lastRotationsLefts = lastRotationsLefts.Array;
            dataArray.impacts = impacts.Array;
            dataArray.impactsArenaBorder = impactsArenaBorder.Array;
            dataArray.collisionsLayers = collisionsLayers.Array;
            dataArray.hashes = hashes.Array;
            dataArray.damageDatas = damageDatas.Array;
            dataArray.transforms = transforms;
            dataArray.rhinos = rhinos.Array;
        }
    }
}

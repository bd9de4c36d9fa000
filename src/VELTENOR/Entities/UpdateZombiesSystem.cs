/*
 * Runs on the main thread each update and syncs the zombie and rhino data arrays with their
 * controller objects. Values computed in the arrays are pushed to the controllers, and values the
 * controllers own are copied back into the arrays. Damage gathered during the frame is applied and
 * then reset. Nothing is scheduled, so the input dependency is returned unchanged.
 */
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    public class UpdateZombiesSystem : SystemBase
    {
        public override void OnCreateManager(int capacitys)
        {
            // nothing
        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            UpdateZombies();
            UpdateRhinos();

            return inputDeps;
        }

        public override void OnDestroyManager()
        {
            // nothing
        }

        private void UpdateZombies()
        {
            ZombieArrayData zombiesArrayData;
            SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out zombiesArrayData);

            for (int i = 0; i < zombiesArrayData.count; i++)
            {
                BaseZombieController zombie = zombiesArrayData.zombies[i];

                // Damage is applied only when at least one attack landed this frame. Freezing
                // keeps the lower of the stored value and the incoming one; for example, 0.8 and
                // 0.5 give 0.5.
                if (zombiesArrayData.damageDatas[i].attacksCount > 0)
                {
                    DamageData damageData = zombiesArrayData.damageDatas[i];
                    zombie.TakeDamage(ref damageData);
                    zombiesArrayData.freezings[i] = Mathf.Min(zombiesArrayData.freezings[i], damageData.freezing);
                }

                // Reset every frame so that the next frame's damage starts from the default.
                zombiesArrayData.damageDatas[i] = Tools.defaultDamageData;

                zombiesArrayData.preferSpeeds[i] = zombie.PreferSpeed;
                zombie.Speed = zombiesArrayData.speeds[i];
                // When zombies cannot see, the distance is reported as float.MaxValue, so the
                // target reads as out of reach.
                zombie.DistanceToTargetSqr = (ZombiesManager.Instance.AbleSee ? zombiesArrayData.distancesToTargetSqr[i] : float.MaxValue);

                // Assigned only when the value differs, so the property setter runs only on a
                // change.
                if (zombie.Freezing != zombiesArrayData.freezings[i])
                    zombie.Freezing = zombiesArrayData.freezings[i];
            }
        }

        private void UpdateRhinos()
        {
            RhinoArrayData rhinoArrayData;
            SystemsManager.Instance.RhinosSystem.GetDataArraysUnsafe(out rhinoArrayData);

            for (int i = 0; i < rhinoArrayData.count; i++)
            {
                RhinoBossZombieController rhino = rhinoArrayData.rhinos[i];
                rhinoArrayData.preferSpeeds[i] = rhino.PreferSpeed;
                rhinoArrayData.rotationSpeedMultipliers[i] = rhino.RotationSpeedMultiplier;

                rhino.Speed = rhinoArrayData.speeds[i];
                rhino.DistanceToTargetSqr = rhinoArrayData.distancesToTargetSqr[i];
                rhino.LastRotationsLeft = (rhinoArrayData.lastRotationsLefts[i] == Bool.True);
                rhino.RotationSpeed = rhinoArrayData.rotationSpeeds[i];
                rhino.HeadPosition = rhinoArrayData.headPositions[i];

                // A reset requested by the controller clears the array's impact flag before that
                // flag is read back below.
                if (rhino.ResetImpact)
                {
                    rhino.ResetImpact = false;
                    rhinoArrayData.impacts[i] = Bool.False;
                }

                rhino.Impact = (rhinoArrayData.impacts[i] == Bool.True);
                rhino.ImpactArenaBorder = (rhinoArrayData.impactsArenaBorder[i] == Bool.True);
                // A border impact is passed on once and then cleared, so the next frame starts
                // without it.
                rhinoArrayData.impactsArenaBorder[i] = Bool.False;
            }
        }
    }
}

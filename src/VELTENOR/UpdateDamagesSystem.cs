/*
 * Runs directly each frame without scheduling jobs. It advances every projectile through its own
 * move, hit and destroy delegates, has the projectile and damage systems remove unused entities,
 * then ages every damage entry by the frame time. The incoming dependency is returned unchanged.
 */
using Unity.Collections;
using Unity.Jobs;

namespace VELTENOR
{
    namespace Entities
    {
        
        public class UpdateDamagesSystem : SystemBase
        {

            public override void OnCreateManager(int capacitys)
            {

            }

            public override JobHandle OnUpdate(JobHandle inputDeps)
            {
                ProjectileArrayData projectilesArrayData;
                SceneSingletonBehaviour<SystemsManager>.Instance.ProjectilesSystem.GetDataArraysUnsafe(out projectilesArrayData);

                DamageArrayData damagesArrayData;
                SceneSingletonBehaviour<SystemsManager>.Instance.DamageSystem.GetDataArraysUnsafe(out damagesArrayData);

                UpdateProjectiles(ref projectilesArrayData);
                SceneSingletonBehaviour<SystemsManager>.Instance.ProjectilesSystem.DestroyUnusedEntities();
                SceneSingletonBehaviour<SystemsManager>.Instance.DamageSystem.DestroyUnusedEntities();
                UpdateDamages(ref damagesArrayData);
                return inputDeps;
            }

            public override void OnDestroyManager()
            {

            }

            private void UpdateProjectiles(ref ProjectileArrayData projectiles)
            {
                float deltaTime = UnityEngine.Time.deltaTime;
                for (int i = 0; i < projectiles.count; i++)
                {
                    float time = projectiles.times[i];

                    if (time < projectiles.durations[i])
                    {
                        // The first step of a projectile, at time 0, passes a zero delta, so it
                        // does not move on that step.
                        projectiles.moves[i].Invoke(ref projectiles, i, time > 0 ? deltaTime : 0);
                        if (projectiles.states[i] == ProjectileState.Collided)
                        {
                            // Flesh bits win: a hit layer with both flesh and obstacle bits only
                            // calls the flesh handler.
                            if ((projectiles.hitsLayers[i] & CollisionLayer.AllFlesh) != 0)
                            {
                                projectiles.hitFleshes[i].Invoke(ref projectiles, i);
                            }
                            else if ((projectiles.hitsLayers[i] & CollisionLayer.AllObstacles) != 0)
                            {
                                projectiles.hitObstacles[i].Invoke(ref projectiles, i);
                            }
                            // Rechecked because a hit handler may change the state; the projectile
                            // is destroyed only if it is still marked Collided.
                            if (projectiles.states[i] == ProjectileState.Collided)
                            {
                                projectiles.destroys[i].Invoke(ref projectiles, i);
                            }
                        }
                        // Example: with duration 0.25 and a steady frame time of 0.1, moves run at
                        // times 0, 0.1 and 0.2, and destroys runs once time reaches 0.3.
                        projectiles.times[i] += deltaTime;
                    }
                    else
                    {
                        projectiles.destroys[i].Invoke(ref projectiles, i);
                    }
                }
            }

            private void UpdateDamages(ref DamageArrayData damages)
            {
                float deltaTime = UnityEngine.Time.deltaTime;
                // Damage entries only grow older here; nothing in this loop removes them.
                for (int i = 0; i < damages.count; i++)
                {
                    damages.times[i] += deltaTime;
                }
            }
        }
    }
}

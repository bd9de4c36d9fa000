/*
 * Drives every player-controlled hero each frame without scheduling jobs. OnUpdate first averages
 * the positions of all player heroes, alive or dead. It then moves each alive one from its stored
 * input through a dead-zone check, collision avoidance against zombies, obstacles and hero
 * obstacles, and a clamp that keeps it within 50 units of that average. Aim passes through aim
 * assist and a random spread kept per player index, and the results are written back to the hero
 * arrays and the HeroController. Pending damage is applied and cleared, at most one input action
 * runs, and dead player heroes only get UpdateState.
 */
using System;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR
{
    namespace Entities
    {
        public class UpdateHeroesSystem : SystemBase
        {
            /// <summary>
            /// Squared dead zone: a stick tilted less than 0.1 (0.1 squared is 0.01) does not move
            /// the hero.
            /// </summary>
            const float minMoveDirectionSqrMagnitude = 0.01f;
            const float maxDistanceBetweenHeroes = 100;
            const float maxHalfDistanceBetweenHeroes = maxDistanceBetweenHeroes * 0.5f;
            /// <summary>
            /// Half of 100 is 50, squared 2500: the limit on a hero's squared distance from the
            /// group center.
            /// </summary>
            const float maxHalfDistanceSqrBetweenHeroes = maxHalfDistanceBetweenHeroes * maxHalfDistanceBetweenHeroes;

            public bool yButtonDown;
            public bool xButtonDown;
            public bool aButtonDown;
            public bool bButtonDown;
            private Vector2 AimDir = new Vector2(0, 0);

            public override void OnCreateManager(int capacitys)
            {
                // These arrays are indexed by PlayerIndex, so every player index used must be
                // below capacitys, and this must run before the first OnUpdate.
                previousWandAimDirection = new Vector2[capacitys];
                previousAimDirection = new Vector2[capacitys];
                currentRandomSpread = new float[capacitys];
            }

            public override JobHandle OnUpdate(JobHandle inputDeps)
            {
                HeroArrayData aliveHeroesData;
                SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.GetDataArraysUnsafe(out aliveHeroesData);
                HeroArrayData deadHeroesData;
                SceneSingletonBehaviour<SystemsManager>.Instance.DeadHeroesSystem.GetDataArraysUnsafe(out deadHeroesData);
                // The center is computed before any hero moves, so every hero this frame is
                // clamped against where the group stood at the start of the frame.
                UpdateAliveHeroes(aliveHeroesData, GetHeroesCenter(aliveHeroesData, deadHeroesData));
                UpdateDeadHeroes(deadHeroesData);
                return inputDeps;
            }

            public override void OnDestroyManager()
            {

            }

            private void UpdateAliveHeroes(HeroArrayData heroesData, Vector2 heroesCenter)
            {
                float deltaTime = Time.deltaTime;
                ZombieArrayData zombiesData;
                SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.GetDataArraysUnsafe(out zombiesData);
                ObstacleArrayData obstaclesData;
                SceneSingletonBehaviour<SystemsManager>.Instance.ObstaclesSystem.GetDataArraysUnsafe(out obstaclesData);
                ObstacleArrayData heroObstaclesData;
                SceneSingletonBehaviour<SystemsManager>.Instance.HeroObstaclesSystem.GetDataArraysUnsafe(out heroObstaclesData);
                BonusArrayData bonusesData;
                SceneSingletonBehaviour<SystemsManager>.Instance.BonusesSystem.GetDataArraysUnsafe(out bonusesData);

                for (int i = 0; i < heroesData.count; i++)
                {
                    HeroController hero = heroesData.heroes[i];
                    // Heroes with a negative PlayerIndex skip input, movement, aim and actions,
                    // keeping only a heading of up or their stored aim, but still take damage and
                    // get UpdateState below.
                    if (hero.PlayerIndex >= 0)
                    {
                        InputData inputData = heroesData.inputDatas[i];
                        // Movement and aim are zero unless both the matching enable flag and
                        // IsActionWithInteraction are set.
                        Vector2 moveDirection = hero.MovingEnabled && hero.IsActionWithInteraction ? inputData.moveDirection : Vector2.zero;
                        Vector2 aimDirection = hero.AimingEnabled && hero.IsActionWithInteraction ? inputData.aimDirection : Vector2.zero;
                        if (hero.FlipSticks)
                        {
                            Vector2 temp = moveDirection;
                            moveDirection = aimDirection;
                            aimDirection = temp;
                        }
                        if (hero.FlipControls)
                        {
                            moveDirection = -moveDirection;
                            aimDirection = - aimDirection;
                        }
                        float normalizedSpeedMultipliers = hero.GetNormalizedSpeedMultipliers() * hero.WeaponSpeedMultiplier;

                        // The direction is normalized on the next line, so stick tilt past the
                        // dead zone does not change speed. Example: Speed 6, multipliers of 0.5
                        // and a 0.02 s frame move the hero 0.06 units.
                        float heroSpeed = moveDirection.sqrMagnitude > minMoveDirectionSqrMagnitude ? hero.Config.Speed * normalizedSpeedMultipliers : 0;
                        Vector2 heroPosition = heroesData.positions[i];

                        Vector2 newHeroPosition = heroPosition + moveDirection.normalized * heroSpeed * deltaTime;

                        // Bonuses are tested at the position from before this frame's move, and at
                        // most one bonus is collected per frame.
                        int bonusIndex = Tools.GetFirstCollisionIndex(heroPosition, heroesData.radiuses[i], bonusesData.count, bonusesData.positions, bonusesData.radiuses);
                        if (bonusIndex >= 0)
                        {
                            bonusesData.bonuses[bonusIndex].Collect(hero);
                        }

                        if (heroSpeed > 0)
                        {
                            if (!hero.Noclip)
                            {
                                // Noclip skips only the zombie pass; each pass takes the
                                // displacement left by the one before it, always measured from the
                                // old position.
                                newHeroPosition = Tools.AvoidCollisions(heroPosition, newHeroPosition - heroPosition, heroesData.radiuses[i], zombiesData.count, zombiesData.positions, zombiesData.radiuses);
                            }
                            newHeroPosition = Tools.AvoidCollisions(heroPosition, newHeroPosition - heroPosition, heroesData.radiuses[i], obstaclesData.count, obstaclesData.positions, obstaclesData.radiuses);
                            newHeroPosition = Tools.AvoidCollisions(heroPosition, newHeroPosition - heroPosition, heroesData.radiuses[i], heroObstaclesData.count, heroObstaclesData.positions, heroObstaclesData.radiuses);
                            var centerDistanse = newHeroPosition - (heroesCenter);
                            // Example: with the center at (0, 0), a new position of (30, 40) sits
                            // exactly 50 away and is kept, while (60, 80) is pulled back to (30,
                            // 40). Standing heroes are never clamped.
                            if (centerDistanse.sqrMagnitude > maxHalfDistanceSqrBetweenHeroes)
                            {
                                newHeroPosition = heroesCenter + centerDistanse.normalized * maxHalfDistanceBetweenHeroes;
                            }
                        
                        }

                        // Called even with zero aim so the per-player aim state resets and spread
                        // decays.
                        Vector2 assistedAimDirection = DoAimAssist(hero, aimDirection);
                        // Heading priority: Vector2.up when polymorphic, else movement, else aim;
                        // with none of these the previous heading stays.
                        if (hero.PolymorphicEnambled)
                        {
                            heroesData.headings[i] = Vector2.up;
                        }
                        else if (heroSpeed != 0)
                        {
                            heroesData.headings[i] = moveDirection.normalized;
                        }
                        else if (aimDirection != Vector2.zero)
                        {
                            heroesData.headings[i] = assistedAimDirection.normalized;
                        }
                        heroesData.positions[i] = newHeroPosition;
                        heroesData.speeds[i] = heroSpeed;

                        hero.MoveDirection = moveDirection;
                        hero.AimDirection = assistedAimDirection;
                        hero.Speed = heroSpeed;


                        // Counts the move after collision avoidance and clamping, summed over all
                        // player heroes.
                        SceneSingletonBehaviour<GameStatisticManager>.Instance.DistanceMoved += (heroPosition - newHeroPosition).magnitude;


                        var y = hero.transform.localPosition.y;
                        // Leaving the configured height band kills the hero unless it is
                        // Untouchable, and a killed hero gets no input action this frame.
                        if ((y > hero.Config.MaxAliveY || y < hero.Config.MinAliveY) && !hero.Untouchable)
                        {
                            hero.Kill();
                        }
                        else
                        {
                            // Receives the new position just written, not the one from the start
                            // of the frame.
                            HandleInputData(inputData, hero, heroesData.positions[i]);
                        }
                    }
                    else
                    {
                        heroesData.headings[i] = hero.PolymorphicEnambled ? Vector2.up : hero.AimDirection;
                    }
                    heroesData.priorities[i] = hero.Priority;
                    // Damage is applied only when attacks were recorded, and the slot is reset
                    // every frame for every hero, so attacks recorded for one frame are never
                    // applied twice.
                    if (heroesData.damageDatas[i].attacksCount > 0)
                    {
                        DamageData damageData = heroesData.damageDatas[i];
                        hero.TakeDamage(ref damageData);
                    }
                    heroesData.damageDatas[i] = Tools.defaultDamageData;
                    hero.UpdateState(deltaTime);
                }
            }

            /// <summary>
            /// Snaps aim toward a zombie near the aim line. Zero aim resets the hero's stored state
            /// and lowers its spread; an unchanged aim reuses the hero's last result, so the search
            /// runs only when the aim changes.
            /// </summary>
            private Vector2 DoAimAssist(HeroController hero, Vector2 wandAimDirection)
            {
                if (wandAimDirection == Vector2.zero)
                {
                    previousWandAimDirection[hero.PlayerIndex] = wandAimDirection;
                    previousAimDirection[hero.PlayerIndex] = wandAimDirection;
                    return SpreadRandomly(hero, wandAimDirection, true);
                }
                // Only an exactly equal vector counts as unchanged, so any tiny stick drift
                // triggers a new search.
                if (wandAimDirection == previousWandAimDirection[hero.PlayerIndex])
                {
                    previousWandAimDirection[hero.PlayerIndex] = wandAimDirection;
                    return SpreadRandomly(hero, previousAimDirection[hero.PlayerIndex], false);
                }
                Vector2 finalAimDirection = wandAimDirection;
                // Taken from the transform's x and z rather than from the hero arrays.
                Vector2 playerPosition = hero.transform.localPosition.XZ();
                const float distanceThreshold = 12;
                const float observationAngleThreshold = 11.25f;
                Vector2 zombiePosition;

                // Three widening cones of 11.25, 22.5 and 33.75 degrees within 12 units are tried
                // in turn, and the first that yields a zombie wins.
                if (!TryGetTargetZombie(playerPosition, wandAimDirection, distanceThreshold, observationAngleThreshold, out zombiePosition) &&
                    !TryGetTargetZombie(playerPosition, wandAimDirection, distanceThreshold, observationAngleThreshold * 2, out zombiePosition) && 
                    !TryGetTargetZombie(playerPosition, wandAimDirection, distanceThreshold, observationAngleThreshold * 3, out zombiePosition))
                {
                    previousWandAimDirection[hero.PlayerIndex] = wandAimDirection;
                    previousAimDirection[hero.PlayerIndex] = finalAimDirection;
                    return SpreadRandomly(hero, finalAimDirection, false);
                }

                Vector2 zombieDirection = zombiePosition - playerPosition;
                float signedAngle = Vector2.SignedAngle(wandAimDirection, zombieDirection.normalized);

                var angle = Mathf.Abs(signedAngle);

                // Inside the narrow cone the aim points straight at the zombie: LookAt turns the
                // transform only so its forward vector can be read, and the saved rotation is put
                // back.
                if (angle <= observationAngleThreshold)
                {
                    var currentRotation = hero.transform.rotation;
                    hero.transform.LookAt(new Vector3(zombiePosition.x, hero.transform.position.y, zombiePosition.y), hero.transform.up);
                    finalAimDirection = hero.transform.forward.XZ();
                    hero.transform.rotation = currentRotation;
                }
                else if (angle < observationAngleThreshold * 3)
                {
                    float rotateFactor = signedAngle > 0 ? -2 : 2;
                    finalAimDirection = MathTools.Rotate(wandAimDirection,
                        Mathf.Deg2Rad * (observationAngleThreshold * rotateFactor));
                }

                previousWandAimDirection[hero.PlayerIndex] = wandAimDirection;
                previousAimDirection[hero.PlayerIndex] = finalAimDirection;
                return SpreadRandomly(hero, finalAimDirection, false);
            }

            /// <summary>Per player hero, indexed by its player index.</summary>
            Vector2[] previousWandAimDirection;
            /// <summary>
            /// Assisted result of the last search, reused while the raw aim stays exactly the same.
            /// </summary>
            Vector2[] previousAimDirection;

            private bool TryGetTargetZombie(
                Vector2 playerPosition, 
                Vector2 wandAimDirection, 
                float distanceThreshold, 
                float observationThreshold,
                out Vector2 zombiePosition)
            {
                // Samples the aim line at five points, at distances 0, 3, 6, 9 and 12 for a
                // threshold of 12, each scaled by the aim vector's length, and takes the zombie
                // nearest each point. The loop ends early once no zombie is found.
                for (float distance = 0; distance <= distanceThreshold; distance += distanceThreshold / 4)
                {
                    if (!Tools.FindNearestZombiePosition(playerPosition + distance * wandAimDirection, out var possibleZombiePosition))
                    {
                        break;
                    }
                    Vector2 possibleZombieDirection = possibleZombiePosition - playerPosition;

                    // A nearest zombie outside the range or the cone only moves the search on to
                    // the next sample point.
                    if (possibleZombieDirection.magnitude > distanceThreshold || Mathf.Abs(Vector2.SignedAngle(wandAimDirection, possibleZombieDirection.normalized)) > observationThreshold)
                    {
                        continue;
                    }

                    zombiePosition = possibleZombiePosition;
                    return true;
                }

                zombiePosition = Vector2.zero;
                return false;
            }

            
            /// <summary>
            /// Current spread in degrees per player index, changed only by SpreadRandomly.
            /// </summary>
            private float[] currentRandomSpread;

            /// <summary>
            /// The offset uses the hero's spread from before this call's update. Spread rises by 1
            /// degree per second while aiming and falls by 2 degrees per second on zero aim, kept
            /// between 0 and 5 degrees.
            /// </summary>
            private Vector2 SpreadRandomly(HeroController hero, Vector2 aimDirection, bool decay = false)
            {
                float spread = currentRandomSpread[hero.PlayerIndex];
                float change = Time.deltaTime * RANDOM_SPREAD_RATE_OF_CHANGE * (decay ? -DECAY_BIAS : 1);
                currentRandomSpread[hero.PlayerIndex] = Mathf.Clamp(spread + change, MIN_RANDOM_SPREAD, MAX_RANDOM_SPREAD);
                // Example: a stored spread of 4 turns the aim by a random angle between -4 and 4
                // degrees, converted to radians.
                return MathTools.Rotate(aimDirection, Mathf.Deg2Rad * UnityEngine.Random.Range(-spread, spread));
            }

            const float RANDOM_SPREAD_RATE_OF_CHANGE = 1f;
            const float MAX_RANDOM_SPREAD = 5;
            const float MIN_RANDOM_SPREAD = 0;
            const float DECAY_BIAS = 2f;

            private void HandleInputData(InputData inputData, HeroController hero, Vector2 heroPosition)
            {
                // Only one action runs per frame, in the order reload, melee, perk, turret buy,
                // turret swap, resurrect; each earlier press returns before later ones are looked
                // at.
                if (inputData.useReload == Bool.True)
                {
                    hero.Reload();
                    return;
                }
                if (inputData.useMelee == Bool.True)
                {
                    hero.CurrentAction = HeroAction.Melee;
                    return;
                }
                if (inputData.usePerk == Bool.True)
                {
                    // With no perks left, the perk press is ignored and the checks below still
                    // run.
                    if(SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.Perks > 0)
                    {
                        SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.UsePerk();
                        SceneSingletonBehaviour<PerksManager>.Instance.SelectPerksForLivingPlayers();
                        return;
                    }
                }
                if (inputData.buyTurret == Bool.True)
                {
                    SceneSingletonBehaviour<TdManager>.Instance.TryByOrSellTurret(hero);
                    return;
                }
                if (inputData.swapTurretWeapon == Bool.True)
                {
                    SceneSingletonBehaviour<TdManager>.Instance.SwapWeaponWithClosestTurret(hero);
                    return;
                }
                if (hero.ResurrectEnabled && inputData.useResurrect == Bool.True)
                {
                    var heroToResurrect = hero.GetHeroToResurrect();
                    if (heroToResurrect != null)
                    {
                        var distanceToHero = (heroPosition - heroToResurrect.transform.localPosition.XZ()).sqrMagnitude;
                        // Both sides are squared, so distances are compared without a square root.
                        if (distanceToHero < hero.Config.ResurrectDistanceSqr)
                        {
                            hero.CurrentAction = HeroAction.Resurrecting;
                        }
                    }
                }
            }

            /// <summary>
            /// Dead heroes are not moved or damaged here; only player heroes get UpdateState.
            /// </summary>
            private void UpdateDeadHeroes(HeroArrayData heroesData)
            {
                var dt = Time.deltaTime;
                for (int i = 0; i < heroesData.count; i++)
                {
                    HeroController hero = heroesData.heroes[i];
                    if (hero.PlayerIndex >= 0)
                    {
                        hero.UpdateState(dt);
                    }
                }
            }

            /// <summary>
            /// Averages player heroes from both arrays. Example: (0, 0), (10, 0) and (5, 9) give
            /// (5, 3); with no player heroes the zero vector is returned.
            /// </summary>
            private Vector2 GetHeroesCenter(HeroArrayData aliveHeroesData, HeroArrayData deadHeroesData)
            {
                Vector2 result = Vector2.zero;
                int heroCount = 0;
                for (int i = 0; i < aliveHeroesData.count; i++)
                {
                    if (aliveHeroesData.heroes[i].PlayerIndex >= 0)
                    {
                        result += aliveHeroesData.positions[i];
                        heroCount++;
                    }
                }
                for (int i = 0; i < deadHeroesData.count; i++)
                {
                    if (deadHeroesData.heroes[i].PlayerIndex >= 0)
                    {
                        result += deadHeroesData.positions[i];
                        heroCount++;
                    }
                }
                if (heroCount > 0)
                {
                    result /= heroCount;
                }
                return result;
            }
        }
    }
}

/*
 * Each update caches the frame's delta time, freezing recovery, speed multiplier and sight flag in
 * fields, then moves zombies and rhinos in place on the main thread. It takes the live arrays of
 * targets, obstacles, zombies and rhinos before moving anything. Both passes pick a target with
 * ChooseTarget, slide their steps through Tools.AvoidCollisions against obstacles, and add
 * successful attacks into the chosen target's DamageDatas through Tools.AddDamage. MoveZombies and
 * MoveRhinos read the cached fields, so OnUpdate must set them before calling either.
 */
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Walks the zombies and charges the rhinos at their targets, off each other and the
    /// obstacles, and adds their attacks to the targets' damage. A zombie on a sunk hex falls.
    /// </summary>
    public sealed class MoveZombiesSystem : SystemBase
    {
        /// <summary>
        /// These per-frame values are written at the start of OnUpdate and read by both move
        /// passes.
        /// </summary>
        private float deltaTime;
        private float recovery;
        private float speedMultiplier;
        private bool ableSee;

        public override void OnCreateManager(int capacitys)
        {
            // nothing
        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            // The targets' blurred positions come from the job scheduled just before.
            inputDeps.Complete();
            SystemsManager systems = SystemsManager.Instance;
            // The targets come back as the interface, so they may be heroes or the bunker; an
            // index means the same body in all of its arrays.
            IZombiesTargetsArrayData targets = systems.ZombiesTargetsSystem.GetDataArraysUnsafe();
            systems.ObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
            systems.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
            systems.RhinosSystem.GetDataArraysUnsafe(out RhinoArrayData rhinos);
            deltaTime = Time.deltaTime;
            // Recovery is the freezing regained this frame; for example, a recovery speed of 0.5
            // with deltaTime 0.02 gives 0.01.
            recovery = ZombiesManager.Instance.FreezingRecoverySpeed * deltaTime;
            speedMultiplier = systems.ZombiesSystem.SpeedMultiplier;
            ableSee = ZombiesManager.Instance.AbleSee;
            MoveZombies(ref zombies, targets, ref obstacles);
            MoveRhinos(ref rhinos, targets, ref obstacles);
            return inputDeps;
        }

        public override void OnDestroyManager()
        {
            // nothing
        }

        private void MoveZombies(ref ZombieArrayData zombies, IZombiesTargetsArrayData targets, ref ObstacleArrayData obstacles)
        {
            float fallHeight = ZombiesManager.Instance.FallHeight;
            HexManager hexManager = HexManager.Instance;
            for (int i = 0; i < zombies.count; i++)
            {
                BaseZombieController zombie = zombies.zombies[i];
                // Freezing is a speed factor that climbs back toward 1 (no slowdown) and is capped
                // there; for example, 0.6 plus 0.01 becomes 0.61.
                zombies.freezings[i] = Mathf.Min(1, zombies.freezings[i] + recovery);
                Vector2 position = zombies.positions[i];
                // A living zombie whose hex is lower than the fall height has its full current
                // Health added as damage, counted as one attack.
                if (zombie.IsAlive && hexManager.GetHeight(position) < fallHeight)
                {
                    Tools.AddDamage(zombies.damageDatas, i, zombie.Health, 1);
                }
                int target = ChooseTarget(targets, position);
                // With no target, or when dead, the zombie stands still, and float.MaxValue marks
                // it as having no target distance.
                if (target < 0 || !zombie.IsAlive)
                {
                    zombies.speeds[i] = 0;
                    zombies.distancesToTargetSqr[i] = float.MaxValue;
                    continue;
                }

                Vector2 toTarget = targets.Positions[target] - position;
                float distance = toTarget.magnitude;
                // Reach is the sum of both radii and the attack distance; for example, 0.5 + 1 +
                // 0.3 = 1.8, so at 1.8 or closer the zombie stops and may attack.
                float reach = zombies.radiuses[i] + targets.Radiuses[target] + zombie.Config.AttackDistance;
                bool inReach = distance <= reach;
                // At distance zero the old heading is kept, avoiding a division by zero.
                if (distance > 0)
                {
                    zombies.headings[i] = toTarget / distance;
                }
                // Speed is prefer speed × freezing × multiplier; for example, 2 × 0.5 × 1.2 = 1.2
                // per second.
                float speed = inReach ? 0 : zombies.preferSpeeds[i] * zombies.freezings[i] * speedMultiplier;
                if (speed > 0)
                {
                    // Stops just inside its reach, whatever the rounding, instead of walking into the target.
                    Vector2 delta = zombies.headings[i] * Mathf.Min(speed * deltaTime, distance - reach * 0.99f);
                    // The step is first slid around the other zombies, and that result is then
                    // corrected against the obstacles, so obstacles get the last say.
                    Vector2 newPosition = Tools.AvoidCollisions(position, delta, zombies.radiuses[i], zombies.count, zombies.positions, zombies.radiuses);
                    zombies.positions[i] = Tools.AvoidCollisions(position, newPosition - position, zombies.radiuses[i], obstacles.count, obstacles.positions, obstacles.radiuses);
                }
                zombies.speeds[i] = speed;
                // The stored distance is the one measured before this frame's step.
                zombies.distancesToTargetSqr[i] = distance * distance;

                // The attack may only land when sight is allowed and the target was in reach; a
                // true result adds AttackDamage as one attack to the target's DamageData.
                if (zombie.TryAttack(deltaTime, ableSee && inReach))
                {
                    Tools.AddDamage(targets.DamageDatas, target, zombie.Config.AttackDamage, 1);
                }
            }
        }

        /// <summary>
        /// A rhino takes its damage here, turns at its rotation speed and runs along its heading;
        /// ramming the target is an impact until cleared, the arena's edge turns it back.
        /// </summary>
        private void MoveRhinos(ref RhinoArrayData rhinos, IZombiesTargetsArrayData targets, ref ObstacleArrayData obstacles)
        {
            float arenaRadius = HexManager.Instance.ArenaRadius;
            for (int i = 0; i < rhinos.count; i++)
            {
                RhinoBossZombieController rhino = rhinos.rhinos[i];
                // Rhinos apply their own gathered damage here; the freezing left in damageData
                // after TakeDamage can only slow the rhino further, for example min(0.8, 0.5) =
                // 0.5.
                if (rhinos.damageDatas[i].attacksCount > 0)
                {
                    DamageData damageData = rhinos.damageDatas[i];
                    rhino.TakeDamage(ref damageData);
                    rhinos.freezings[i] = Mathf.Min(rhinos.freezings[i], damageData.freezing);
                }
                // DamageData is reset every frame, so hits never carry over to the next one.
                rhinos.damageDatas[i] = Tools.defaultDamageData;
                rhinos.freezings[i] = Mathf.Min(1, rhinos.freezings[i] + recovery);
                rhino.Freezing = rhinos.freezings[i];

                Vector2 position = rhinos.positions[i];
                int target = ChooseTarget(targets, position);
                // Speed and rotation speed are zeroed first, so a rhino that skips the move below
                // reports standing still.
                rhinos.speeds[i] = 0;
                rhinos.rotationSpeeds[i] = 0;
                if (target < 0 || !rhino.IsAlive)
                {
                    rhinos.distancesToTargetSqr[i] = float.MaxValue;
                    continue;
                }
                Vector2 toTarget = targets.Positions[target] - position;
                float distance = toTarget.magnitude;
                float reach = rhinos.radiuses[i] + targets.Radiuses[target] + rhino.Config.AttackDistance;
                // The distance is recorded before the impact check, so even a rhino that is held
                // by an impact still reports it.
                rhinos.distancesToTargetSqr[i] = distance * distance;
                // While impacts is True the rhino does not move; this method only ever sets it to
                // True, on a hit.
                if (rhinos.impacts[i] == Bool.True)
                {
                    continue;
                }

                Vector2 heading = rhinos.headings[i];
                if (distance > 0)
                {
                    // SignedAngle returns degrees, so this is a per-frame limit in degrees; for
                    // example, 180 × 1 × 0.02 = 3.6, so a target 10 degrees off is only turned 3.6
                    // this frame.
                    float maxTurn = rhinos.maxRotationSpeeds[i] * rhinos.rotationSpeedMultipliers[i] * deltaTime;
                    float turn = Mathf.Clamp(Vector2.SignedAngle(heading, toTarget), -maxTurn, maxTurn);
                    // The clamped angle is negated, converted to radians and applied with
                    // MathTools.Rotate; normalizing keeps the heading unit length.
                    heading = MathTools.Rotate(heading, -Mathf.Deg2Rad * turn).normalized;
                    if (turn != 0)
                    {
                        // A positive SignedAngle is a counter-clockwise turn, stored as a left
                        // turn; the rate is in degrees per second, for example 3.6 / 0.02 = 180.
                        rhinos.lastRotationsLefts[i] = turn > 0 ? Bool.True : Bool.False;
                        rhinos.rotationSpeeds[i] = Mathf.Abs(turn) / deltaTime;
                    }
                }
                // The rhino runs along its heading at full speed even when in reach, with no stop
                // before the target.
                float speed = rhinos.preferSpeeds[i] * rhinos.freezings[i] * speedMultiplier;
                Vector2 newPosition = Tools.AvoidCollisions(position, heading * speed * deltaTime, rhinos.radiuses[i], obstacles.count, obstacles.positions, obstacles.radiuses);
                // The arena is a circle around the origin; for example, with radius 10 a new
                // position (8, 8) is pulled back to about (7.07, 7.07) and heads (−0.71, −0.71).
                if (newPosition.sqrMagnitude > arenaRadius * arenaRadius)
                {
                    newPosition = newPosition.normalized * arenaRadius;
                    heading = -newPosition.normalized;
                    rhinos.impactsArenaBorder[i] = Bool.True;
                }
                rhinos.positions[i] = newPosition;
                rhinos.headings[i] = heading;
                // The head is the front point of the body: the centre plus heading × radius.
                rhinos.headPositions[i] = newPosition + heading * rhinos.radiuses[i];
                rhinos.speeds[i] = speed;

                // The reach test uses the distance from before this frame's move.
                if (rhino.TryAttack(deltaTime, ableSee && distance <= reach))
                {
                    Tools.AddDamage(targets.DamageDatas, target, rhino.Config.AttackDamage, 1);
                    // The impact stops the rhino's movement from the next frame on, through the
                    // check above.
                    rhinos.impacts[i] = Bool.True;
                }
            }
        }

        /// <summary>Index of the nearest target of the highest priority, or -1.</summary>
        private static int ChooseTarget(IZombiesTargetsArrayData targets, Vector2 position)
        {
            int best = -1;
            float bestDistanceSqr = float.MaxValue;
            for (int i = 0; i < targets.Count; i++)
            {
                // Targets whose layer is None are never chosen.
                if (targets.CollisionsLayers[i] == CollisionLayer.None)
                {
                    continue;
                }
                float distanceSqr = (targets.Positions[i] - position).sqrMagnitude;
                // Higher priority beats any distance, nearer wins among equal priorities, and the
                // lower index keeps exact ties; for example, priority 2 at distance² 100 beats
                // priority 1 at 4.
                if (best < 0 || targets.Priorities[i] > targets.Priorities[best] ||
                    (targets.Priorities[i] == targets.Priorities[best] && distanceSqr < bestDistanceSqr))
                {
                    best = i;
                    bestDistanceSqr = distanceSqr;
                }
            }
            return best;
        }
    }
}

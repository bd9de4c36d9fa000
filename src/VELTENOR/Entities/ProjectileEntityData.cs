/*
 * One new projectile's values. They match ProjectileArrayData field for field, except for its
 * runtime state: times, states, hit layers, hit indexes and last-hit hashes.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct ProjectileEntityData
    {
        public Vector2 position;
        public Vector2 direction;
        public float speed;
        public float acceleration;
        public float radius;
        public float damage;
        /// <summary>Speed factor a hit leaves on flesh (1 = none).</summary>
        public float freezing;
        public float duration;
        public CollisionLayer targetsLayer;
        public ProjectileConfig config;
        public ProjectileMoveDelegate move;
        public ProjectileActionDelegate hitFlesh;
        public ProjectileActionDelegate hitObstacle;
        public ProjectileActionDelegate destroy;
    }
}

/*
 * Index-aligned views of every projectile, with only the first count entries valid. Native arrays
 * hold the numeric state, and managed arrays hold each slot's config and callbacks. Those
 * callbacks receive this struct by reference together with the slot index.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>Projectile arrays; a Zombie hit index counts the zombies first, then the rhinos.</summary>
    public struct ProjectileArrayData
    {
        public int count;
        public NativeArray<float> times;
        public NativeArray<float> durations;
        public NativeArray<ProjectileState> states;
        public NativeArray<CollisionLayer> hitsLayers;
        public NativeArray<CollisionLayer> targetsLayers;
        public NativeArray<int> hitIndexes;
        public NativeArray<int> lastHitHashes;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> directions;
        public NativeArray<float> speeds;
        public NativeArray<float> accelerations;
        public NativeArray<float> radiuses;
        public NativeArray<float> damages;
        /// <summary>
        /// A speed factor that a hit leaves on flesh, where 1 means no slowdown.
        /// </summary>
        public NativeArray<float> freezings;
        public ProjectileConfig[] configs;
        public ProjectileMoveDelegate[] moves;
        public ProjectileActionDelegate[] hitFleshes;
        public ProjectileActionDelegate[] hitObstacles;
        public ProjectileActionDelegate[] destroys;
    }
}

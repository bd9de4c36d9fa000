/*
 * Spawn values for one rhino, filled by ZombiesManager.SpawnRhino and copied by
 * RhinosSystem.CreateEntity; every other rhino array starts from fixed values.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct RhinoEntityData
    {
        public Vector2 position;
        public Vector2 heading;
        public float radius;
        public float preferSpeed;
        /// <summary>Turning rate in degrees per second before RotationSpeedMultiplier.</summary>
        public float maxRotationSpeed;
        public int hash;
        public Transform transform;
        public RhinoBossZombieController rhino;
    }
}

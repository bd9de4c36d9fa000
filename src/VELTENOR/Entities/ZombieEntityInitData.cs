/*
 * Spawn values for one zombie: ZombiesManager.Spawn fills them, starting freezing at 1 and
 * distanceToTargetSqr at float.MaxValue, and passes them by ref to ZombiesSystem.CreateEntity.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct ZombieEntityInitData
    {
        public Vector2 position;
        public Vector2 heading;
        public float speed;
        public float radius;
        public float preferSpeed;
        public float freezing;
        public float distanceToTargetSqr;
        public CollisionLayer collisionLayer;
        public int hash;
        public DamageData damageData;
        public Transform transform;
        public BaseZombieController zombie;
    }
}

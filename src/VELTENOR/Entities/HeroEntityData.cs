/*
 * One hero's starting values: the same target and damage fields a bunker has, plus its input,
 * Transform and HeroController.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct HeroEntityData
    {
        public Vector2 position;
        public Vector2 heading;
        public float speed;
        public float radius;
        public CollisionLayer collisionLayer;
        public ZombieTargetPriority priority;
        public int hash;
        public DamageData damageData;
        public InputData inputData;
        public Transform transform;
        public HeroController hero;
    }
}

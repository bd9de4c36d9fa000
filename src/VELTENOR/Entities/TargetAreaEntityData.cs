/*
 * Spawn values of one target area; radiusSqr is given, not computed here.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct TargetAreaEntityData
    {
        public Vector2 position;
        public Vector2 target;
        public float radius;
        public float radiusSqr;
    }
}

using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// A damage area that was applied and stays shown for its duration.
    /// </summary>
    public struct DamageEntityData
    {
        public Vector2 position;
        public float radius;
        public float duration;
    }
}

/*
 * One bonus's values, copied into BonusesSystem's arrays on creation.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct BonusEntityData
    {
        public Vector2 position;
        public float radius;
        public BonusController bonus;
    }
}

/*
 * Lifetime of a new damage area; its timer starts at zero.
 */
namespace VELTENOR.Entities
{
    public struct DamageEntityData
    {
        public float duration;
    }
}

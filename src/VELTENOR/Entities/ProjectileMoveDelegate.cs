/*
 * Moves one projectile slot in the shared arrays over deltaTime.
 */
namespace VELTENOR.Entities
{
    public delegate void ProjectileMoveDelegate(ref ProjectileArrayData data, int index, float deltaTime);
}

/*
 * A callback on one projectile slot, given the live arrays by reference.
 */
namespace VELTENOR.Entities
{
    public delegate void ProjectileActionDelegate(ref ProjectileArrayData data, int index);
}

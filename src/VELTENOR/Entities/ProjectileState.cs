/*
 * Stages of a projectile; ProjectilesSystem.DestroyUnusedEntities removes slots marked Destroyed.
 */
namespace VELTENOR.Entities
{
    public enum ProjectileState
    {
        Flying,
        Collided,
        Destroyed
    }
}

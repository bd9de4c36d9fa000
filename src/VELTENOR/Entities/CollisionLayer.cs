/*
 * Bit flags combinable with |; AllFlesh equals 3 and AllObstacles equals 28.
 */
using System;

namespace VELTENOR.Entities
{
    [Flags]
    public enum CollisionLayer
    {
        None = 0,
        Hero = 1,
        Zombie = 2,
        Obstacle = 4,
        Unit = 8,
        Bunker = 16,
        AllFlesh = Hero | Zombie,
        AllObstacles = Obstacle | Unit | Bunker
    }
}

/*
 * Two kinds of target for zombies: the heroes or the bunker.
 */
namespace VELTENOR.Entities
{
    public enum ZombieTargetType
    {
        Heroes,
        Bunker
    }
}

namespace VELTENOR.Entities
{
    /// <summary>
    /// What ZombiesTargetsSystem offers the zombies as targets.
    /// </summary>
    public enum ZombieTargetType
    {
        Heroes,
        Bunker
    }
}

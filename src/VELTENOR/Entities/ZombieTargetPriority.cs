namespace VELTENOR.Entities
{
    /// <summary>Zombies go for the nearest target of the highest priority; Normal is the default.</summary>
    public enum ZombieTargetPriority
    {
        Low = -1,
        Normal = 0,
        High = 1
    }
}

/// <summary>
/// How a projectile flies: at its speed, or gaining its acceleration every second.
/// </summary>
public enum ProjectileMoveType
{
    Linear,
    Accelerated
}

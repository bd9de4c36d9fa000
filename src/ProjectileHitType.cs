/// <summary>
/// What a projectile does on a hit (or when its time is up): Simple damages what it hit and
/// stops, Pierce damages and flies on, Explode damages everything around.
/// </summary>
public enum ProjectileHitType
{
    Simple,
    Pierce,
    Explode
}

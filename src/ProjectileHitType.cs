/// <summary>What a projectile does on a hit or when its time is up.</summary>
public enum ProjectileHitType
{
    Simple,
    Pierce,
    Explode
}

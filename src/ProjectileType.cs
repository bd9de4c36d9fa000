/// <summary>
/// What a projectile looks like.
/// </summary>
public enum ProjectileType
{
    Bullet,
    Pellet,
    Arrow,
    Plasma,
    Chick,
    Rocket,
    Fireball,
    Blade,
    Lightning,
    Flare
}

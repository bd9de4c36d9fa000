/// <summary>
/// Kinds of projectile; ProjectileTypeInfo stores one by its name in assets.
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

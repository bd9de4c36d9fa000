/// <summary>
/// Visual effects a projectile shows while flying and on a hit.
/// </summary>
public enum EffectType
{
    None,
    Trail,
    Smoke,
    Sparks,
    Blood,
    Explosion,
    Fire,
    Electric
}

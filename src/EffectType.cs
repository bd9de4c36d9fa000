/// <summary>
/// Kinds of visual effect; None is the first value, zero.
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

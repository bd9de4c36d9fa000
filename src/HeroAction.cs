/// <summary>
/// What a hero is doing. Idle and Melee take input; Resurrecting and NonInteractive do not.
/// </summary>
public enum HeroAction
{
    Idle,
    Melee,
    Resurrecting,
    NonInteractive
}

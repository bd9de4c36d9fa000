/// <summary>What a hero is doing; only Idle and Melee take input.</summary>
public enum HeroAction
{
    Idle,
    Melee,
    Resurrecting,
    NonInteractive
}

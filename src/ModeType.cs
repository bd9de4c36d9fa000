/// <summary>
/// Game modes numbered 0 to 2, unlike the power-of-two PerkModeType flags.
/// </summary>
public enum ModeType
{
    Survival,
    Td,
    Coop
}

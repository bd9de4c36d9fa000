/// <summary>
/// Perk behaviour categories, with None as the zero default value.
/// </summary>
public enum PerkClassType
{
    None,
    TimedWeapon,
    UpgradeTurretsTimedWeapon,
    CoopTimedWeapon,
    ScreenEffect,
    Timelapse,
    DeadlyTouch
}

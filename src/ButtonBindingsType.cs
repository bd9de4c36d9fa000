/// <summary>Actions that show a button hint; Unused stands for a name that is not one of them.</summary>
public enum ButtonBindingsType
{
    Unused,
    Move,
    Aim,
    Shoot,
    Reload,
    Melee,
    Perks,
    BuyTurret,
    SwapTurretWeapon,
    Resurrect,
    Pause,
    Submit,
    Cancel
}

/// <summary>Input Manager axis and button names per player; playerIndex 0 gives names ending in 1.</summary>
public static class InputTools
{
    /// <summary>
    /// Move and aim names come in Horizontal and Vertical pairs, one axis each, such as
    /// MoveHorizontal1 and MoveVertical1.
    /// </summary>
    public static string MoveHorizontalName(int playerIndex) => Name("MoveHorizontal", playerIndex);
    public static string MoveVerticalName(int playerIndex) => Name("MoveVertical", playerIndex);
    public static string AimHorizontalName(int playerIndex) => Name("AimHorizontal", playerIndex);
    public static string AimVerticalName(int playerIndex) => Name("AimVertical", playerIndex);
    public static string ShowPerksName(int playerIndex) => Name("ShowPerks", playerIndex);
    public static string MeleeName(int playerIndex) => Name("Melee", playerIndex);
    /// <summary>
    /// RelaodName gives the Reload name, for example Reload1 for player 0.
    /// </summary>
    public static string RelaodName(int playerIndex) => Name("Reload", playerIndex);
    public static string ResurrectName(int playerIndex) => Name("Resurrect", playerIndex);
    public static string BuyTurretName(int playerIndex) => Name("BuyTurret", playerIndex);
    public static string SwapTurretWeaponName(int playerIndex) => Name("SwapTurretWeapon", playerIndex);
    public static string ShootName(int playerIndex) => Name("Shoot", playerIndex);

    /// <summary>
    /// Appends playerIndex + 1 to the action name, so Shoot with playerIndex 2 gives Shoot3; a
    /// negative index gives Shoot0 or a minus sign.
    /// </summary>
    private static string Name(string action, int playerIndex) => action + (playerIndex + 1);
}

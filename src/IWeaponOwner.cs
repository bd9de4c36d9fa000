/// <summary>
/// Anything that holds a weapon: heroes and turrets.
/// </summary>
public interface IWeaponOwner
{
    /// <summary>
    /// Null when the owner holds no weapon.
    /// </summary>
    Weapon GetWeapon();

    /// <summary>
    /// True while the weapon was given for a limited time (by a perk).
    /// </summary>
    bool IsWeaponTimed { get; }

    /// <summary>
    /// Gives a new weapon with a full magazine; None takes the weapon away.
    /// </summary>
    void SetWeapon(WeaponType type, bool timed);
}

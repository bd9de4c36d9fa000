/// <summary>Anything that holds a weapon: heroes and turrets.</summary>
public interface IWeaponOwner
{
    Weapon GetWeapon();

    /// <summary>True while the weapon was lent by a perk.</summary>
    bool IsWeaponTimed { get; }

    void SetWeapon(WeaponType type, bool timed);
}

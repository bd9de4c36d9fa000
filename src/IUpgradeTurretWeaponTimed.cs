/// <summary>
/// A perk that lends its weapon to the turrets; a turret that is sold or whose weapon is swapped
/// is dropped from it, so the perk's end does not touch it.
/// </summary>
public interface IUpgradeTurretWeaponTimed
{
    void RemoveTurret(IWeaponOwner weaponOwner);
}

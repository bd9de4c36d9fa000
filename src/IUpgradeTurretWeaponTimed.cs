/// <summary>A perk that lends its weapon to the turrets; a sold or swapped turret is dropped from it.</summary>
public interface IUpgradeTurretWeaponTimed
{
    void RemoveTurret(IWeaponOwner weaponOwner);
}

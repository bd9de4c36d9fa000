/// <summary>
/// A perk that lends its weapon to an owner for the perk's duration.
/// </summary>
public interface IWeaponTimed
{
    IWeaponOwner WeaponOwner { get; set; }
}

/// <summary>
/// Something that can read and change the owner of its weapon.
/// </summary>
public interface IWeaponTimed
{
    IWeaponOwner WeaponOwner { get; set; }
}

/// <summary>Weapons a hero or a turret can hold. None means empty hands.</summary>
public enum WeaponType
{
    None,
    Pistol,
    Revolver,
    Uzi,
    Shotgun,
    Crossbow,
    Plasmagun,
    Pipyakagun,
    RocketLauncher,
    Volcano,
    Spreadgun,
    M16,
    M60,
    Razorgun,
    Tesla,
    Flaregun
}

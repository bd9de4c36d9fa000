/// <summary>
/// The four kinds of arena unit an ArenaUnitConfig can describe.
/// </summary>
public enum ArenaUnitType
{
    Barrel,
    Crate,
    Car,
    Mine
}

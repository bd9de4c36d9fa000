/// <summary>
/// Kinds of arena units: obstacles with health that appear during a round.
/// </summary>
public enum ArenaUnitType
{
    Barrel,
    Crate,
    Car,
    Mine
}

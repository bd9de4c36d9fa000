/// <summary>
/// Shapes HexManager.CreateHexes lifts or sinks: a line across a direction, a filled circle, a
/// circle's rim.
/// </summary>
public enum HexShape
{
    Wall,
    Disc,
    Ring
}

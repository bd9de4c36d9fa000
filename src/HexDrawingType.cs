/// <summary>
/// Static patterns of the hex floor.
/// </summary>
public enum HexDrawingType
{
    Flat,
    Rings,
    Stripes,
    Dots
}

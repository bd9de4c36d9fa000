/// <summary>
/// Floor patterns for HexManager.CreateDrawing; Flat raises nothing.
/// </summary>
public enum HexDrawingType
{
    Flat,
    Rings,
    Stripes,
    Dots
}

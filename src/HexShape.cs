/// <summary>
/// Three shape values, Wall, Disc and Ring, numbered 0, 1 and 2.
/// </summary>
public enum HexShape
{
    Wall,
    Disc,
    Ring
}

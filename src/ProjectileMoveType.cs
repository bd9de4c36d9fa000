/// <summary>
/// Chooses the mover ProjectilesManager assigns: constant speed, or speed raised by acceleration.
/// </summary>
public enum ProjectileMoveType
{
    Linear,
    Accelerated
}

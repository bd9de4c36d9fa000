/// <summary>
/// Game phase; None is zero, so an unset field reads None.
/// </summary>
public enum GameState
{
    None,
    Menu,
    Prepare,
    Started,
    Finished
}

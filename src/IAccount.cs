/// <summary>
/// An account as the game sees it: only a name.
/// </summary>
public interface IAccount
{
    string Name { get; }
}

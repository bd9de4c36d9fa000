/// <summary>
/// A player account of the network services.
/// </summary>
public interface IAccount
{
    string Name { get; }
}

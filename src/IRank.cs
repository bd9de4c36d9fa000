/// <summary>One line of a leaderboard: the account, its place, its score and extra data (badge id).</summary>
public interface IRank
{
    IAccount Account { get; }
    uint Rank { get; }
    uint Scores { get; }
    object Data { get; }
}

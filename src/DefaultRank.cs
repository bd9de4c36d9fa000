/*
 * An immutable record of one leaderboard row: an account, its rank position, its score and an
 * optional payload. Two rows are equal when they are the same instance or when account, rank and
 * score all match.
 */
using System;

public class DefaultRank : IRank, IEquatable<IRank>
{
    public DefaultRank(IAccount account, uint rank, uint scores, object data = null)
    {
        Account = account;
        Rank = rank;
        Scores = scores;
        Data = data;
    }

    #region IRank

    public IAccount Account { get; private set; }
    public uint Rank { get; private set; }
    public uint Scores { get; private set; }
    public object Data { get; private set; }

    #endregion

    #region IEquatable<IRank>

    public bool Equals(IRank other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Data takes no part in the comparison, so two rows that differ only in their payload
        // count as equal.
        if (Account.Equals(other.Account) && Rank == other.Rank && Scores == other.Scores)
        {
            return true;
        }

        return false;
    }

    #endregion
}

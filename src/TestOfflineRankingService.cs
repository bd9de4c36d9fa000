/*
 * An offline ranking service that builds a leaderboard at construction and serves pages of it
 * synchronously. It places the given account at a random position among ranksCount rows and fills
 * the other rows with generated "Player N" accounts, with scores falling by scoreDiff per
 * position. The friend and global lists hold the same rows, and SendRank always reports failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TestOfflineRankingService : IRankingService
{
    DefaultRank ownRank;
    DefaultRank[] friendRanks;
    DefaultRank[] globalRanks;

    public TestOfflineRankingService(IAccount ownAccount, uint ranksCount, uint scoreDiff)
    {
        // Int Range excludes the maximum, so the own account always lies in the lists.
        uint ownRankIndex = (uint)UnityEngine.Random.Range(0, (int)ranksCount);
        // Rank is index plus one, and the score counts down from the top. With ranksCount 5 and
        // scoreDiff 10, index 2 gives rank 3 and score (5 - 2) * 10 = 30.
        ownRank = new DefaultRank(ownAccount, ownRankIndex + 1, (ranksCount - ownRankIndex) * scoreDiff, null);

        friendRanks = new DefaultRank[ranksCount];
        globalRanks = new DefaultRank[ranksCount];

        for (uint i = 0; i < ranksCount; ++i)
        {
            if (i == ownRankIndex)
            {
                friendRanks[i] = ownRank;
                globalRanks[i] = ownRank;
            }
            else
            {
                // The generated account is shared by both lists, but each list gets its own rank
                // object.
                var anotherAccount = new DefaultAccount("Player " + (i + 1));
                friendRanks[i] = new DefaultRank(anotherAccount, i + 1, (ranksCount - i) * scoreDiff, null);
                globalRanks[i] = new DefaultRank(anotherAccount, i + 1, (ranksCount - i) * scoreDiff, null);
            }
        }
    }

    #region IRankingService

    public void SendRank(int category, IRank rank, Action<bool> requestFinishHandler)
    {
        requestFinishHandler.Invoke(false);
    }

    public void RequestFriendRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler)
    {
        // Pages with Skip and Take: offset 3 and count 5 over 10 rows give rows 4 to 8. The total
        // is always the full length. An offset at or past the end passes null rather than an empty
        // page.
        if (offset < friendRanks.Length)
        {
            // The page is a lazy query over the array, evaluated when the handler enumerates it.
            requestFinishHandler.Invoke(friendRanks.Skip((int)offset).Take((int)count), (uint)friendRanks.Length);
        }
        else
        {
            requestFinishHandler.Invoke(null, (uint)friendRanks.Length);
        }
    }

    public void RequestGlobalRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler)
    {
        if (offset < globalRanks.Length)
        {
            requestFinishHandler.Invoke(globalRanks.Skip((int)offset).Take((int)count), (uint)globalRanks.Length);
        }
        else
        {
            requestFinishHandler.Invoke(null, (uint)globalRanks.Length);
        }
    }

    /// <summary>
    /// Returns the same own-rank object that sits in both lists.
    /// </summary>
    public void RequestOwnRank(int category, Action<IRank> requestFinishHandler)
    {
        requestFinishHandler.Invoke(ownRank);
    }

    public void Update(float deltaTime)
    {
    }

    #endregion
}

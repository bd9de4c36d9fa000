/*
 * A ranking service that answers every request at once with no data. SendRank reports failure, the
 * two list requests pass null with a total of zero, and RequestOwnRank passes null. Each handler
 * runs synchronously inside the call, before it returns.
 */
using System;
using System.Collections.Generic;

public class EmptyRankingService : IRankingService
{
    #region IRankingService

    public void SendRank(int category, IRank rank, Action<bool> requestFinishHandler)
    {
        requestFinishHandler.Invoke(false);
    }

    public void RequestFriendRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler)
    {
        requestFinishHandler.Invoke(null, 0);
    }

    public void RequestGlobalRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler)
    {
        requestFinishHandler.Invoke(null, 0);
    }

    public void RequestOwnRank(int category, Action<IRank> requestFinishHandler)
    {
        requestFinishHandler.Invoke(null);
    }

    public void Update(float deltaTime)
    {
    }

    #endregion
}

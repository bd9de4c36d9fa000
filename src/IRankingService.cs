using System;
using System.Collections.Generic;

/// <summary>Leaderboards by category (the game mode); list handlers also get the total number of ranks.</summary>
public interface IRankingService
{
    void SendRank(int category, IRank rank, Action<bool> requestFinishHandler);
    void RequestFriendRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler);
    void RequestGlobalRanks(int category, uint offset, uint count, Action<IEnumerable<IRank>, uint> requestFinishHandler);
    void RequestOwnRank(int category, Action<IRank> requestFinishHandler);
    void Update(float deltaTime);
}

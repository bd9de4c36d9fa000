using System;
using UnityEngine;

/// <summary>
/// Holds the offline network, account and ranking services and updates them every frame. The
/// static settings are read once, when the services are created on first use.
/// </summary>
public class NetworkServicesManager : AutoSingletonBehaviour<NetworkServicesManager>
{
    /// <summary>
    /// No network: IsNetworkAvailable is false.
    /// </summary>
    public static bool Offline { get; set; }

    /// <summary>
    /// No account: IsSignedIn is false.
    /// </summary>
    public static bool SignedOut { get; set; }

    /// <summary>
    /// True: a generated test leaderboard (TestOfflineRankingService); false: an empty one.
    /// </summary>
    public static bool TestRanking { get; set; } = true;

    [Header("Test leaderboard")]
    [SerializeField]
    private uint testRanksCount = 230;
    [SerializeField]
    private uint testScoreDiff = 150;

    public INetworkService NetworkService { get; private set; }
    public IAccountService AccountService { get; private set; }
    public IRankingService RankingService { get; private set; }

    protected override void Init()
    {
        NetworkService = new EmptyNetworkService(!Offline, !Offline);
        AccountService = new EmptyAccountService(!SignedOut, true);
        RankingService = TestRanking ?
            new TestOfflineRankingService(AccountService.Account, testRanksCount, testScoreDiff) :
            new EmptyRankingService();
    }

    private void Update()
    {
        float deltaTime = Time.unscaledDeltaTime;
        NetworkService.Update(deltaTime);
        AccountService.Update(deltaTime);
        RankingService.Update(deltaTime);
    }

    /// <summary>
    /// Sends the player's score in the mode's category; the rank data is the badge index, one less
    /// than the waves (none without waves).
    /// </summary>
    public void SendRank(ModeType mode, int scores, int waves, Action<bool> requestFinishHandler)
    {
        object badge = waves > 0 ? (object)(waves - 1) : null;
        IRank rank = new DefaultRank(AccountService.Account, 0, (uint)Mathf.Max(scores, 0), badge);
        RankingService.SendRank((int)mode, rank, requestFinishHandler);
    }
}

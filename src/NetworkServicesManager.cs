using System;
using UnityEngine;

/// <summary>Holds the offline network, account and test ranking services and updates them every frame.</summary>
public class NetworkServicesManager : AutoSingletonBehaviour<NetworkServicesManager>
{
    /// <summary>No network; read once, when the services are made.</summary>
    public static bool Offline { get; set; }
    /// <summary>No account; read once, when the services are made.</summary>
    public static bool SignedOut { get; set; }

    [Header("Test leaderboard")]
    [SerializeField] private uint testRanksCount = 230;
    [SerializeField] private uint testScoreDiff = 150;

    public INetworkService NetworkService { get; private set; }
    public IAccountService AccountService { get; private set; }
    public IRankingService RankingService { get; private set; }

    protected override void Init()
    {
        NetworkService = new EmptyNetworkService(!Offline, !Offline);
        AccountService = new EmptyAccountService(!SignedOut, true);
        RankingService = new TestOfflineRankingService(AccountService.Account, testRanksCount, testScoreDiff);
    }

    private void Update()
    {
        float deltaTime = Time.unscaledDeltaTime;
        NetworkService.Update(deltaTime);
        AccountService.Update(deltaTime);
        RankingService.Update(deltaTime);
    }

    /// <summary>Sends the score in the mode's category; the rank data is the badge index, waves - 1 (none without waves).</summary>
    public void SendRank(ModeType mode, int scores, int waves, Action<bool> requestFinishHandler)
    {
        object badge = waves > 0 ? (object)(waves - 1) : null;
        RankingService.SendRank((int)mode, new DefaultRank(AccountService.Account, 0, (uint)Mathf.Max(scores, 0), badge), requestFinishHandler);
    }
}

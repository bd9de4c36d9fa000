/*
 * Queues announcements for four players, each in its own AnnouncerCore that owns two Announcement
 * instances spawned under a tagged root carrying that player's PlayerIdentifier. Add routes an
 * item to one core or to all of them, and TryPlay starts the head of a core's capped queue in a
 * free instance, interrupting what is still showing. The instances' fade-start and finish events
 * call TryPlay again, so a queue drains by itself. Nothing plays while paused, the initial state
 * until Resume.
 */
using System.Collections.Generic;
using TiltFive;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class AnnouncerManager : SceneSingletonBehaviour<AnnouncerManager>
{
    [Header("Limits")]
    [SerializeField]
    private uint maxAnnouncementCount = 3;
    
    [Header("Prefabs")]
    [SerializeField]
    private Announcement announcementPrefab = null;
    
    [Header("Tags")]
    [SerializeField, CustomAttributes.TagAsString]
    private string announcerRootTag = "";
    
    [Header("Dev"), SerializeField, CustomAttributes.ReadOnly]
    private bool paused = true;
    
    /// <summary>
    /// Number of Announcement instances per core; at most two lines overlap, one fading out while
    /// the next starts.
    /// </summary>
    private const int simultaneouslyCount = 2;
    private Dictionary<PlayerIndex, AnnouncerCore> announcerCores =
        new Dictionary<PlayerIndex, AnnouncerCore>();
    
    protected override void Init()
    {
        announcerCores.Add(PlayerIndex.One, new AnnouncerCore());
        announcerCores.Add(PlayerIndex.Two, new AnnouncerCore());
        announcerCores.Add(PlayerIndex.Three, new AnnouncerCore());
        announcerCores.Add(PlayerIndex.Four, new AnnouncerCore());
        
        // A root without a PlayerIdentifier, or whose index has no core, is skipped and creates
        // nothing.
        GameObject[] announcerRoots  = GameObject.FindGameObjectsWithTag(announcerRootTag);
        for (int i = 0; i < announcerRoots.Length; ++i)
        {
            if (announcerRoots[i].TryGetComponent(out PlayerIdentifier playerIdentifier))
            {
                if (announcerCores.TryGetValue(playerIdentifier.PlayerIndex, out var announcerCore)) {
                    announcerCore.Init(announcementPrefab, announcerRoots[i].transform);
                }
            }
        }
    }

    public void Add(AnnouncementInfo info, PlayerIndex playerIndex = PlayerIndex.None)
    {
        if (playerIndex == PlayerIndex.None)
        {
            // Broadcasting relies on One through Four being consecutive enum values; each core
            // gets its own copy of the struct.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
            {
                if (announcerCores.TryGetValue(i, out var announcerCore)) {
                    announcerCore.Add(info);
                }
            }
        }
        else
        {
            if (announcerCores.TryGetValue(playerIndex, out var announcerCore)) {
                announcerCore.Add(info);
            }
        }
    }
    
    public void Add(string text, PlayerIndex playerIndex = PlayerIndex.None)
    {
        Add(new AnnouncementInfo(false, text, null), playerIndex);
    }
    
    public void Reset()
    {
        for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
        {
            if (announcerCores.TryGetValue(i, out var announcerCore)) {
                announcerCore.Reset();
            }
        }
    }
    
    public void Pause()
    {
        paused = true;
    }
    
    public void Resume()
    {
        paused = false;
        // Items added while paused were only queued, so each core is kicked once here.
        for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
        {
            if (announcerCores.TryGetValue(i, out var announcerCore)) {
                announcerCore.TryPlay();
            }
        }
    }
    
    private class AnnouncerCore
    {
        /// <summary>
        /// The initializer reads the singleton's cap, so a core can be built only once Instance
        /// resolves.
        /// </summary>
        private Announcement[] announcements = new Announcement[
            SceneSingletonBehaviour<AnnouncerManager>.Instance.maxAnnouncementCount];
        private List<AnnouncementInfo> announcementsInfo = new List<AnnouncementInfo>();
        
        public void Init(Announcement announcementPrefab, Transform rootTransform)
        {
            for (int i = 0; i < simultaneouslyCount; ++i)
            {
                announcements[i] = Object.Instantiate(announcementPrefab, rootTransform);
                announcements[i].gameObject.layer = rootTransform.gameObject.layer;
                announcements[i].OnFadingStarted += OnAnnouncementFadingStarted;
                announcements[i].OnPlayingFinished += OnAnnouncementPlayingFinished;
            }
        }
        
        public void Add(AnnouncementInfo info)
        {
            announcementsInfo.Add(info);

            // Overflow drops a middle entry, keeping the oldest and newest: with a cap of 3, the
            // fourth Add gives 4 items and removes index 3 / 2 = 1.
            if (announcementsInfo.Count > SceneSingletonBehaviour<AnnouncerManager>.Instance.maxAnnouncementCount) {
                announcementsInfo.RemoveAt(
                    (int)SceneSingletonBehaviour<AnnouncerManager>.Instance.maxAnnouncementCount / 2);
            }
            TryPlay();
        }
        
        public void Add(string text)
        {
            Add(new AnnouncementInfo(false, text, null));
        }
        
        public void Reset()
        {
            announcementsInfo.Clear();
            // Interrupted instances still fade and raise their events; TryPlay then returns at
            // once on the empty queue.
            InterruptPlaying();
        }
        
        public void TryPlay()
        {
            if (SceneSingletonBehaviour<AnnouncerManager>.Instance.paused || 
                announcementsInfo.Count <= 0) {
                return;
            }
            
            // Both counts are taken before interrupting, since Interrupt only sets a trigger and
            // the flags change later through animation events.
            int playingCount = PlayingCount();
            int fadingCount = FadingCount();
            
            if (playingCount > 0) {
                InterruptPlaying();
            }
            
            // A new item starts when nothing plays, or when one instance plays and one is fading.
            // Example: one line showing, none fading: it is interrupted but nothing starts; its
            // fade-start event calls TryPlay, now 1 playing and 1 fading, so the item starts in
            // the other instance while the old one fades.
            if (playingCount == 0 || (playingCount < simultaneouslyCount && fadingCount == 1))
            {
                for (int i = 0; i < simultaneouslyCount; ++i)
                {
                    if (!announcements[i].IsPlaying)
                    {
                        announcements[i].PlayWithText(announcementsInfo[0].Text);
                        SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(
                            announcementsInfo[0].AudioClip);
                        announcementsInfo.RemoveAt(0);
                        // With more items waiting, the new line is interrupted at once so it fades
                        // and frees room; this must follow PlayWithText, which clears the trigger.
                        if (announcementsInfo.Count > 0)
                        {
                            announcements[i].Interrupt();
                        }
                        break;
                    }
                }
            }
        }
        
        private int PlayingCount()
        {
            int count = 0;
            for (int i = 0; i < simultaneouslyCount; ++i) {
                if (announcements[i].IsPlaying) {
                    ++count;
                }
            }
            return count;
        }
        
        private int FadingCount()
        {
            int count = 0;
            for (int i = 0; i < simultaneouslyCount; ++i) {
                if (announcements[i].IsFading) {
                    ++count;
                }
            }
            return count;
        }
        
        private void InterruptPlaying()
        {
            for (int i = 0; i < simultaneouslyCount; ++i) {
                if (announcements[i].IsPlaying) {
                    announcements[i].Interrupt();
                }
            }
        }
        
        private void OnAnnouncementFadingStarted()
        {
            TryPlay();
        }
        
        private void OnAnnouncementPlayingFinished()
        {
            TryPlay();
        }
    }
}

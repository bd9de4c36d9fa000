/*
 * In the first unpaused frame after each Reset, queues the localized round-start line for every
 * alive player hero. Init resets the flag, so the first round is announced as well.
 */
using CustomAttributes;
using UnityEngine;

/// <summary>Announces the start of a round to the players in play once the round runs.</summary>
public class GameEventsManager : SceneSingletonBehaviour<GameEventsManager>
{
    [Header("Dev")]
    [SerializeField, ReadOnly] private bool paused = true;

    private bool roundStartAnnounced;

    protected override void Init()
    {
        Reset();
    }

    public void Pause() => paused = true;

    public void Resume() => paused = false;

    public void Reset() => roundStartAnnounced = false;

    private void Update()
    {
        if (paused || roundStartAnnounced)
        {
            return;
        }

        roundStartAnnounced = true;
        foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
        {
            // The hero's zero-based index is raised by one before the cast to
            // TiltFive.PlayerIndex, so hero 0 becomes value 1.
            AnnouncerManager.Instance.Add(LocalizationManager.Instance.Get(LocalizationKey.ANNOUNCER_LETS_ROCK), (TiltFive.PlayerIndex)(hero.PlayerIndex + 1));
        }
    }
}

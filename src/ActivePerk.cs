using UnityEngine;

/// <summary>
/// A timed perk in progress. It counts its time, updates its handler, and finishes the handler
/// exactly once: when it runs out, when the handler stops being active, or when it is finished
/// early.
/// </summary>
public class ActivePerk
{
    private HeroController hero;
    private float time;
    private bool finished;

    public ActivePerk(HeroController hero, PerkConfig info, IPerkHandler handler, float duration)
    {
        this.hero = hero;
        Info = info;
        Handler = handler;
        Duration = duration;
    }

    public PerkConfig Info { get; private set; }

    public IPerkHandler Handler { get; private set; }

    public float Duration { get; set; }

    /// <summary>
    /// Elapsed part of the duration, from 0 to 1.
    /// </summary>
    public float Progress
    {
        get { return Duration > 0f ? Mathf.Clamp01(time / Duration) : 1f; }
    }

    /// <summary>
    /// Returns false, after finishing the handler, once the perk has run out or its handler is no
    /// longer active. The handler is never updated past the perk's end, so a step longer than the
    /// time left, as from ForceReleaseAll, only counts the time left.
    /// </summary>
    public bool Update(float deltaTime)
    {
        if (finished)
            return false;

        float step = Mathf.Min(deltaTime, Duration - time);
        time += deltaTime;

        if (step > 0f)
            Handler.OnUpdate(hero, Info, step);

        if (time >= Duration || !Handler.IsActive)
        {
            Finish();
            return false;
        }

        return true;
    }

    public void Finish()
    {
        if (!finished)
        {
            finished = true;
            Handler.OnFinish(hero, Info);
        }
    }
}

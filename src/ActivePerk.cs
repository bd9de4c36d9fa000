using UnityEngine;

/// <summary>A timed perk in progress; finishes its handler once, on running out, on IsActive false or early.</summary>
public class ActivePerk
{
    private readonly HeroController hero;
    private float time;
    private float duration;
    private bool finished;

    public ActivePerk(HeroController hero, PerkConfig info, IPerkHandler handler, float duration)
    {
        this.hero = hero;
        Info = info;
        Handler = handler;
        Duration = duration;
    }

    public PerkConfig Info { get; }
    public IPerkHandler Handler { get; }
    /// <summary>A new duration keeps the progress made, so the time left is rescaled with it.</summary>
    public float Duration
    {
        get => duration;
        set
        {
            if (duration > 0f)
            {
                time *= value / duration;
            }
            duration = value;
        }
    }
    public float Progress => Duration > 0f ? Mathf.Clamp01(time / Duration) : 1f;

    /// <summary>Returns false once finished; the handler is never updated past the perk's end.</summary>
    public bool Update(float deltaTime)
    {
        if (finished)
        {
            return false;
        }

        float step = Mathf.Min(deltaTime, Duration - time);
        time += deltaTime;
        if (step > 0f)
        {
            Handler.OnUpdate(hero, Info, step);
        }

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

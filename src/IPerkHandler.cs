/// <summary>The effect of a perk type: OnStart on use; a timed perk gets OnUpdate each frame and OnFinish at the end.</summary>
public interface IPerkHandler
{
    bool IsActive { get; }

    void OnStart(HeroController hero, PerkConfig info);

    void OnUpdate(HeroController hero, PerkConfig info, float deltaTime);

    void OnFinish(HeroController hero, PerkConfig info);
}

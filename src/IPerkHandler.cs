/// <summary>
/// The effect of one perk type. OnStart runs on activation; a timed perk then gets OnUpdate each
/// frame while it lasts and OnFinish once when it ends.
/// </summary>
public interface IPerkHandler
{
    /// <summary>
    /// A timed perk ends early once this turns false.
    /// </summary>
    bool IsActive { get; }

    void OnStart(HeroController hero, PerkConfig info);

    void OnUpdate(HeroController hero, PerkConfig info, float deltaTime);

    void OnFinish(HeroController hero, PerkConfig info);
}

/// <summary>
/// Perk handler for a type with no effect of its own: it does nothing and is never active. It is
/// not the idle input handler VELTENOR.Entities.EmptyHandler.
/// </summary>
public class EmptyHandler : IPerkHandler
{
    public bool IsActive { get { return false; } }

    public void OnStart(HeroController hero, PerkConfig info)
    {
    }

    public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
    {
    }

    public void OnFinish(HeroController hero, PerkConfig info)
    {
    }
}

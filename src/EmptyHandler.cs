/// <summary>Perk handler of a type with no effect of its own (not the input VELTENOR.Entities.EmptyHandler).</summary>
public class EmptyHandler : IPerkHandler
{
    public bool IsActive => false;

    public void OnStart(HeroController hero, PerkConfig info) { }

    public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

    public void OnFinish(HeroController hero, PerkConfig info) { }
}

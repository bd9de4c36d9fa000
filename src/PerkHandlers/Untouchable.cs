namespace PerkHandlers
{
    /// <summary>The hero takes no damage and cannot fall to its death.</summary>
    public class Untouchable : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Untouchable = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.Untouchable = false;
        }
    }
}

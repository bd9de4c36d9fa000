/*
 * Halves the hero's ReloadingTimeMultiplier on start and doubles it on finish; for example, 1.0
 * goes to 0.5 and back to 1.0, stacking with other factors.
 */
namespace PerkHandlers
{
    public class FastLoader : IPerkHandler
    {
        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.ReloadingTimeMultiplier *= 0.5f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.ReloadingTimeMultiplier *= 2f;
        }
    }
}

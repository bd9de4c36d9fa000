/*
 * Turns on the hero's ReloadingBoost flag when the perk starts and turns it off when it finishes;
 * OnUpdate does nothing and IsActive always reports true.
 */
namespace PerkHandlers
{
    public class AnxiousLoader : IPerkHandler
    {
        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.ReloadingBoost = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.ReloadingBoost = false;
        }
    }
}

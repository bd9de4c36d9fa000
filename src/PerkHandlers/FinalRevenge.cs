/*
 * Turns on the hero's DeathExplosion flag for the perk's duration and clears it in OnFinish; the
 * other callbacks do nothing.
 */
namespace PerkHandlers
{
    public class FinalRevenge : IPerkHandler
    {
        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DeathExplosion = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DeathExplosion = false;
        }
    }
}

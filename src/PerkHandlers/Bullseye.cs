/*
 * Turns AutoAim on at start and off at finish, so it lasts for the perk's time.
 */
namespace PerkHandlers
{
    /// <summary>The hero's shots fly at the nearest zombie.</summary>
    public class Bullseye : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.AutoAim = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.AutoAim = false;
        }
    }
}

/*
 * Turns on the hero's Noclip flag for the duration of the perk.
 */
namespace PerkHandlers
{
    /// <summary>The hero walks through zombies.</summary>
    public class Unstoppable : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Noclip = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Set to false, not to the value it had before the perk.
            hero.Noclip = false;
        }
    }
}

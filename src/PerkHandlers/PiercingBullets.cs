/*
 * Sets the hero's PiercingShots flag at start and clears it at finish; as a bool it does not count
 * overlapping instances.
 */
namespace PerkHandlers
{
    /// <summary>The hero's shots fly through zombies.</summary>
    public class PiercingBullets : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.PiercingShots = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.PiercingShots = false;
        }
    }
}

/*
 * Sets the hero's InfiniteAmmo flag and doubles its fire rate multiplier at start, clearing the
 * flag and dividing the rate back at finish.
 */
namespace PerkHandlers
{
    /// <summary>The hero fires twice as fast from an endless magazine.</summary>
    public class RamboRage : IPerkHandler
    {
        private const float fireRateMultiplier = 2f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.InfiniteAmmo = true;
            // Only the rate composes with other perks; the flag is a plain bool.
            hero.FireRateMultiplier *= fireRateMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.InfiniteAmmo = false;
            hero.FireRateMultiplier /= fireRateMultiplier;
        }
    }
}

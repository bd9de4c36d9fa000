/*
 * Raises the hero's fire rate on start and lowers it back on finish.
 */
namespace PerkHandlers
{
    /// <summary>The hero fires 50 percent faster.</summary>
    public class BarrelGreaser : IPerkHandler
    {
        /// <summary>
        /// Multiplying and dividing lets other multipliers stack in any order: 1 becomes 1.5, then
        /// 1 again.
        /// </summary>
        private const float fireRateMultiplier = 1.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.FireRateMultiplier *= fireRateMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.FireRateMultiplier /= fireRateMultiplier;
        }
    }
}

/*
 * Doubles the hero's magazine size multiplier and scales its speed multiplier by 0.75 at start,
 * dividing both back at finish.
 */
namespace PerkHandlers
{
    /// <summary>Double magazine size, 25 percent slower.</summary>
    public class Heavyload : IPerkHandler
    {
        private const float magazineMultiplier = 2f;
        private const float speedMultiplier = 0.75f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.MagazineSizeMultiplier *= magazineMultiplier;
            // With Lightweight the speed reads 1.5 × 0.75 = 1.125; each perk divides out only its
            // own factor.
            hero.SpeedMultiplier *= speedMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.MagazineSizeMultiplier /= magazineMultiplier;
            hero.SpeedMultiplier /= speedMultiplier;
        }
    }
}

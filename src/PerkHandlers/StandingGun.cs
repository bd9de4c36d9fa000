/*
 * Stops the hero from moving and doubles its fire rate while the perk lasts, then restores both.
 */
namespace PerkHandlers
{
    /// <summary>The hero stands still and fires twice as fast.</summary>
    public class StandingGun : IPerkHandler
    {
        private const float fireRateMultiplier = 2f;

        private bool movingEnabled;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // The earlier movement flag is kept in this handler so finishing restores it instead
            // of forcing movement on.
            movingEnabled = hero.MovingEnabled;
            hero.MovingEnabled = false;
            hero.FireRateMultiplier *= fireRateMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.MovingEnabled = movingEnabled;
            hero.FireRateMultiplier /= fireRateMultiplier;
        }
    }
}

/*
 * Sets the hero's ShotsFreezing to 0.5 at start and to 1 at finish.
 */
namespace PerkHandlers
{
    /// <summary>The hero's hits slow zombies to half speed.</summary>
    public class FreezingBullets : IPerkHandler
    {
        private const float freezing = 0.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.ShotsFreezing = freezing;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Written rather than divided, so two overlapping instances leave 0.5 and the first to
            // finish restores 1.
            hero.ShotsFreezing = 1f;
        }
    }
}

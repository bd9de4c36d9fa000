/*
 * Makes the hero the high-priority zombie target and halves the damage it takes, then puts back
 * the earlier priority and removes the factor.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>Zombies go for the hero first, and it takes half damage.</summary>
    public class Tank : IPerkHandler
    {
        private const float damageTakenMultiplier = 0.5f;

        private ZombieTargetPriority oldPriority;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // The prior priority is saved so that finishing puts back whatever it was, not a fixed
            // default.
            oldPriority = hero.Priority;
            hero.Priority = ZombieTargetPriority.High;
            hero.DamageTakenMultiplier *= damageTakenMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.Priority = oldPriority;
            hero.DamageTakenMultiplier /= damageTakenMultiplier;
        }
    }
}

/*
 * Multiplies the hero's speed multiplier by 1.5 at start and divides it out at finish, so with
 * Ninja's 1.3 it reads 1.95 and falls back to 1.3.
 */
namespace PerkHandlers
{
    /// <summary>Makes the hero 50 percent faster.</summary>
    public class Lightweight : IPerkHandler
    {
        private const float speedMultiplier = 1.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.SpeedMultiplier *= speedMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.SpeedMultiplier /= speedMultiplier;
        }
    }
}

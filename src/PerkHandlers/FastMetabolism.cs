/*
 * Scales the hero's speed multiplier by 1.3 and its reloading time multiplier by 0.7 while active,
 * and divides both back at finish.
 */
namespace PerkHandlers
{
    /// <summary>The hero moves and reloads 30 percent faster.</summary>
    public class FastMetabolism : IPerkHandler
    {
        private const float speedMultiplier = 1.3f;
        private const float reloadingTimeMultiplier = 0.7f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Stacks with other speed perks: with Heavyload's 0.75 the result is 1.3 × 0.75 =
            // 0.975, and dividing out 1.3 at finish leaves 0.75.
            hero.SpeedMultiplier *= speedMultiplier;
            hero.ReloadingTimeMultiplier *= reloadingTimeMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.SpeedMultiplier /= speedMultiplier;
            hero.ReloadingTimeMultiplier /= reloadingTimeMultiplier;
        }
    }
}

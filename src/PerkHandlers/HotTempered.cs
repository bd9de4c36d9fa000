/*
 * Multiplies the hero's damage multiplier by 1.5 at start and divides it back at finish; with
 * InfernalContract's 2 it reads 3, returning to 2 when this ends.
 */
namespace PerkHandlers
{
    /// <summary>The hero deals 50 percent more damage.</summary>
    public class HotTempered : IPerkHandler
    {
        private const float damageMultiplier = 1.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DamageMultiplier *= damageMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DamageMultiplier /= damageMultiplier;
        }
    }
}

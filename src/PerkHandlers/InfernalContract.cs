/*
 * Makes the hero untouchable, doubles its damage multiplier, halves the shared xp multiplier and
 * sets the CityOfSin post effect at start; OnFinish undoes each.
 */
namespace PerkHandlers
{
    /// <summary>No damage taken, double damage, half xp, under the city of sin effect.</summary>
    public class InfernalContract : IPerkHandler
    {
        private const float damageMultiplier = 2f;
        private const float xpMultiplier = 0.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Untouchable is a bool, so unlike the multipliers it does not count overlapping
            // instances.
            hero.Untouchable = true;
            hero.DamageMultiplier *= damageMultiplier;
            // With ExpBooster's 2 active, xp reads 2 × 0.5 = 1.
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier *= xpMultiplier;
            EffectsManager.Instance.Effect = GamePostEffect.EffectType.CityOfSin;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.Untouchable = false;
            hero.DamageMultiplier /= damageMultiplier;
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier /= xpMultiplier;
            EffectsManager.Instance.Effect = GamePostEffect.EffectType.None;
        }
    }
}

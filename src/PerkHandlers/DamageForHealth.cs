/*
 * Halves maximum health and doubles damage on start, then undoes both on finish.
 */
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>Half the maximum health, double damage.</summary>
    public class DamageForHealth : IPerkHandler
    {
        private const float maxHealthMultiplier = 0.5f;
        private const float damageMultiplier = 2f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            HeroStateInfo state = hero.HeroStateInfo;
            state.MaxHealth *= maxHealthMultiplier;
            // Health is capped to the new maximum: max 100 and health 80 become 50 and 50.
            state.Health = Mathf.Min(state.Health, state.MaxHealth);
            hero.DamageMultiplier *= damageMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Only the maximum is restored; current health stays where it is.
            hero.HeroStateInfo.MaxHealth /= maxHealthMultiplier;
            hero.DamageMultiplier /= damageMultiplier;
        }
    }
}

/*
 * Halves the hero's maximum health and makes it half again as fast, and divides both factors back
 * out when the perk ends.
 */
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>Half the maximum health, 50 percent faster.</summary>
    public class SpeedForHealth : IPerkHandler
    {
        private const float maxHealthMultiplier = 0.5f;
        private const float speedMultiplier = 1.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // state refers to the hero's own record, so writes through it reach the hero.
            HeroStateInfo state = hero.HeroStateInfo;
            state.MaxHealth *= maxHealthMultiplier;
            // Health above the new cap is cut, so 80 of 100 becomes 50 of 50.
            state.Health = Mathf.Min(state.Health, state.MaxHealth);
            hero.SpeedMultiplier *= speedMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Only the cap comes back, 50 to 100; health lost to the cut is not given back.
            hero.HeroStateInfo.MaxHealth /= maxHealthMultiplier;
            hero.SpeedMultiplier /= speedMultiplier;
        }
    }
}

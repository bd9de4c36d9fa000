using UnityEngine;

namespace PerkHandlers
{
    /// <summary>
    /// Halves the maximum health of the hero and makes it 50 percent faster while active.
    /// </summary>
    public class SpeedForHealth : IPerkHandler
    {
        private const float maxHealthMultiplier = 0.5f;
        private const float speedMultiplier = 1.5f;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            HeroStateInfo state = hero.HeroStateInfo;
            state.MaxHealth *= maxHealthMultiplier;
            state.Health = Mathf.Min(state.Health, state.MaxHealth);
            hero.SpeedMultiplier *= speedMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.HeroStateInfo.MaxHealth /= maxHealthMultiplier;
            hero.SpeedMultiplier /= speedMultiplier;
        }
    }
}

/*
 * On each update, takes health from every other living player hero and heals the perk's owner by
 * the total taken.
 */
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>Drains 3 percent of each teammate's maximum health a second into the hero.</summary>
    public class LifeStealer : IPerkHandler
    {
        private const float drainPerSecond = 0.03f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info) { }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            float stolen = 0f;
            foreach (HeroController coopHero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                if (coopHero != hero)
                {
                    HeroStateInfo state = coopHero.HeroStateInfo;
                    // Takes up to 3 percent of maximum health a second but never drops a teammate
                    // below 1: max 100 and deltaTime 0.5 cap it at 1.5, and at health 2 the clamp
                    // gives 1, leaving 1; below health 1 nothing is taken.
                    float health = Mathf.Clamp(state.Health - 1f, 0f, state.MaxHealth * drainPerSecond * deltaTime);
                    state.Health -= health;
                    stolen += health;
                }
            }

            hero.Heal(stolen);
        }

        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

/*
 * Turns on infinite ammo for the perk's time and drains health each frame until the perk ends.
 */
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>An endless magazine, paid with 2 percent of maximum health a second.</summary>
    public class BloodyBullets : IPerkHandler
    {
        private const float drainPerSecond = 0.02f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.InfiniteAmmo = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            HeroStateInfo state = hero.HeroStateInfo;
            if (hero.IsAlive)
                state.Health = Mathf.Max(1f, state.Health - state.MaxHealth * drainPerSecond * deltaTime);
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.InfiniteAmmo = false;
        }
    }
}

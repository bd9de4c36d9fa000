/*
 * On each update, heals every living player hero except the perk's owner by a deltaTime share of 5
 * percent of that hero's own maximum health.
 */
namespace PerkHandlers
{
    /// <summary>Heals the living teammates by 5 percent of their maximum health a second.</summary>
    public class FriendHealer : IPerkHandler
    {
        private const float healPerSecond = 0.05f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info) { }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            foreach (HeroController coopHero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // The owner is skipped by reference; the per-second rate is scaled by frame time,
                // so max 200 and deltaTime 0.02 give 0.2 per update, 10 a second.
                if (coopHero != hero)
                    coopHero.Heal(coopHero.HeroStateInfo.MaxHealth * healPerSecond * deltaTime);
            }
        }

        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

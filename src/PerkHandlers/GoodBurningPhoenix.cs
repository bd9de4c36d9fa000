/*
 * At start, heals the hero by its full maximum health and then deals 300 damage to the zombie
 * layer within 5 units of it; updates and finish do nothing.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>Heals the hero to full in a burst of fire that burns zombies.</summary>
    public class GoodBurningPhoenix : IPerkHandler
    {
        private const float radius = 5f;
        private const float damage = 300f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Heal(hero.HeroStateInfo.MaxHealth);
            // Hits once, not on every update.
            ProjectilesManager.Instance.DamageArea(hero.Position, radius, damage, CollisionLayer.Zombie);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

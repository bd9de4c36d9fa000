/*
 * Deals 1000 damage once, at start, to the zombie layer within 100 units of the hero; update and
 * finish do nothing.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>A nuke hits every zombie on the arena.</summary>
    public class NukeDamage : IPerkHandler
    {
        private const float radius = 100f;
        private const float damage = 1000f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            ProjectilesManager.Instance.DamageArea(hero.Position, radius, damage, CollisionLayer.Zombie);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

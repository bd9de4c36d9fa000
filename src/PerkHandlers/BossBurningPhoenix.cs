/*
 * One blast at the hero's position on start that hits only the zombie layer; it has no per-frame
 * or finishing effect.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>A huge fire burst around the hero, strong enough for bosses.</summary>
    public class BossBurningPhoenix : IPerkHandler
    {
        private const float radius = 10f;
        private const float damage = 1500f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // CollisionLayer.Zombie keeps the hero and teammates out of the 1500 damage.
            ProjectilesManager.Instance.DamageArea(hero.Position, radius, damage, CollisionLayer.Zombie);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

/*
 * Deals 10000 damage to the zombie layer on each update, in a circle twice the hero's configured
 * radius around it; OnStart and OnFinish do nothing.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>Zombies that touch the hero die.</summary>
    public class DeadlyTouch : IPerkHandler
    {
        private const float damage = 10000f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info) { }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            // The amount is not scaled by deltaTime, so the full 10000 lands on each update.
            ProjectilesManager.Instance.DamageArea(hero.Position, hero.Config.Radius * 2, damage, CollisionLayer.Zombie);
        }

        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

/*
 * On each update, deals damage to the zombie layer within 4 units of the hero.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>Zombies near the hero burn.</summary>
    public class Pyrokinetic : IPerkHandler
    {
        private const float radius = 4f;
        private const float damage = 30f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info) { }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            // Scaled by frame time to 30 a second: at deltaTime 0.02 each update deals 0.6.
            ProjectilesManager.Instance.DamageArea(hero.Position, radius, damage * deltaTime, CollisionLayer.Zombie);
        }

        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

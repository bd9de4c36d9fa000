/*
 * At start, deals 20 damage to the zombie layer within 6 units of the hero and halves the zombie
 * system's shared speed multiplier until finish divides it back.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>A small blast around the hero, and zombies move at half speed in fear.</summary>
    public class Scarebomb : IPerkHandler
    {
        private const float radius = 6f;
        private const float damage = 20f;
        private const float speedMultiplier = 0.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            ProjectilesManager.Instance.DamageArea(hero.Position, radius, damage, CollisionLayer.Zombie);
            // Composes with Freezer: 0.1 × 0.5 = 0.05, and 0.1 remains when this ends.
            SystemsManager.Instance.ZombiesSystem.SpeedMultiplier *= speedMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            SystemsManager.Instance.ZombiesSystem.SpeedMultiplier /= speedMultiplier;
        }
    }
}

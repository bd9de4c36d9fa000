/*
 * Grants one extra life and watches for it to be spent, then fires a burst around the hero.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>One extra life: the hero rises from a lethal hit in a burst of fire.</summary>
    public class BurningPhoenix : IPerkHandler
    {
        private const float fireRadius = 6f;
        private const float fireDamage = 300f;

        private int extraLives;
        private bool risen;

        public bool IsActive => !risen;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.ExtraLives++;
            // Records the count after adding, so 0 becomes 1; a drop below it in OnUpdate means
            // the life was used.
            extraLives = hero.ExtraLives;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            if (hero.ExtraLives < extraLives)
            {
                risen = true;
                ProjectilesManager.Instance.DamageArea(hero.Position, fireRadius, fireDamage, CollisionLayer.Zombie);
            }
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // An unused life is taken back at the end; a spent one is not.
            if (!risen)
                hero.ExtraLives--;
        }
    }
}

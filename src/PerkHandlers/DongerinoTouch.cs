/*
 * Sets the hero's PolymorphicEnambled flag for the perk's span, and on each update deals 10000
 * damage to the zombie layer within twice the hero's configured radius.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>The hero turns into a dongerino; zombies that touch it die.</summary>
    public class DongerinoTouch : IPerkHandler
    {
        private const float damage = 10000f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.PolymorphicEnambled = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            ProjectilesManager.Instance.DamageArea(hero.Position, hero.Config.Radius * 2, damage, CollisionLayer.Zombie);
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // A plain false rather than a count, so if two instances overlap, the first to finish
            // clears the flag for both.
            hero.PolymorphicEnambled = false;
        }
    }
}

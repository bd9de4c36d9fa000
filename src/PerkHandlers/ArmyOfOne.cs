/*
 * Multiplies the hero's damage on start and divides it back on finish.
 */
using System.Linq;

namespace PerkHandlers
{
    /// <summary>The hero's damage is multiplied by the number of living heroes.</summary>
    public class ArmyOfOne : IPerkHandler
    {
        /// <summary>
        /// Kept so that OnFinish divides by the count taken at start even if heroes died in
        /// between; 3 heroes give ×3 and later ÷3.
        /// </summary>
        private float damageMultiplier;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            damageMultiplier = HeroesManager.Instance.AlivePlayerHeroes.Count();
            hero.DamageMultiplier *= damageMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DamageMultiplier /= damageMultiplier;
        }
    }
}

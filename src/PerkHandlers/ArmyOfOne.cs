using System.Linq;

namespace PerkHandlers
{
    /// <summary>
    /// Multiplies the hero's damage by the number of living heroes at the start while active.
    /// </summary>
    public class ArmyOfOne : IPerkHandler
    {
        private float damageMultiplier;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            damageMultiplier = HeroesManager.Instance.AlivePlayerHeroes.Count();
            hero.DamageMultiplier *= damageMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DamageMultiplier /= damageMultiplier;
        }
    }
}

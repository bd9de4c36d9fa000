/*
 * Acts only on start, moving health from the hero to one teammate.
 */
using System.Linq;

namespace PerkHandlers
{
    /// <summary>Gives half the hero's health to the weakest living teammate.</summary>
    public class BloodTransfusion : IPerkHandler
    {
        private const float part = 0.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // The teammate is the living hero with the lowest health other than the user; a hero
            // with no living teammate gives nothing.
            HeroController mate = HeroesManager.Instance.AlivePlayerHeroes.Where(coopHero => coopHero != hero)
                .OrderBy(coopHero => coopHero.HeroStateInfo.Health).FirstOrDefault();
            if (mate != null)
            {
                // A hero with 80 health gives 40 and keeps 40.
                float health = hero.HeroStateInfo.Health * part;
                hero.HeroStateInfo.Health -= health;
                mate.Heal(health);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

/*
 * Swaps the hero's health with that of the living teammate who has the most, capping each side at
 * its own maximum. With no other living hero, nothing happens.
 */
using System.Linq;
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>Swaps health with the healthiest living teammate, each within its maximum.</summary>
    public class Transplantation : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            HeroController mate = HeroesManager.Instance.AlivePlayerHeroes.Where(coopHero => coopHero != hero)
                .OrderByDescending(coopHero => coopHero.HeroStateInfo.Health).FirstOrDefault();
            if (mate != null)
            {
                float health = hero.HeroStateInfo.Health;
                // A hero at 20 of 100 against a mate at 90 of 120 ends at 90, and the mate at 20.
                // With a hero maximum of 60, the hero gets 60 instead.
                hero.HeroStateInfo.Health = Mathf.Min(mate.HeroStateInfo.Health, hero.HeroStateInfo.MaxHealth);
                mate.HeroStateInfo.Health = Mathf.Min(health, mate.HeroStateInfo.MaxHealth);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

/*
 * Acts only on start: each living hero gets Heal with its maximum health, and dead heroes are
 * skipped.
 */
namespace PerkHandlers
{
    /// <summary>Heals every living hero to full health.</summary>
    public class AllHealed : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // The hero who uses the perk is healed too, as one of the living heroes.
            foreach (HeroController coopHero in HeroesManager.Instance.AlivePlayerHeroes)
                coopHero.Heal(coopHero.HeroStateInfo.MaxHealth);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

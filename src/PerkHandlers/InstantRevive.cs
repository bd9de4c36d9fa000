/*
 * At start, passes each hero in HeroesManager's dead player list to ResurrectHero with that hero's
 * own maximum health; nothing runs afterwards.
 */
namespace PerkHandlers
{
    /// <summary>Brings every fallen teammate back with full health.</summary>
    public class InstantRevive : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (HeroController deadHero in HeroesManager.Instance.DeadPlayerHeroes)
                HeroesManager.Instance.ResurrectHero(deadHero, deadHero.HeroStateInfo.MaxHealth);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

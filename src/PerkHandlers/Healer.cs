/*
 * Heals the hero once by its maximum health at start; updates and finish do nothing, so nothing
 * persists after.
 */
namespace PerkHandlers
{
    /// <summary>Heals the hero to full health.</summary>
    public class Healer : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Heal(hero.HeroStateInfo.MaxHealth);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

/*
 * Sets PerAttackDeathChance to 0.1 while the perk runs and to 0 on finish; it overwrites any other
 * value instead of stacking with it.
 */
namespace PerkHandlers
{
    public class Highlander : IPerkHandler
    {
        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.PerAttackDeathChance = 0.1f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.PerAttackDeathChance = 0f;
        }
    }
}

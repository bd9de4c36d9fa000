/*
 * Sets the hero's DodgeChance to 0.5 while the perk runs and to 0 when it finishes; it overwrites
 * any other value instead of stacking with it.
 */
namespace PerkHandlers
{
    public class Dodger : IPerkHandler
    {
        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DodgeChance = 0.5f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DodgeChance = 0f;
        }
    }
}

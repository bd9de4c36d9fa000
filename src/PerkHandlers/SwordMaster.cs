/*
 * Triples the hero's melee damage multiplier on start and divides the same factor back out on
 * finish.
 */
namespace PerkHandlers
{
    /// <summary>Melee hits deal triple damage.</summary>
    public class SwordMaster : IPerkHandler
    {
        private const float meleeDamageMultiplier = 3f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.MeleeDamageMultiplier *= meleeDamageMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Dividing removes only this factor, so 2 times 3 is 6 and returns to 2.
            hero.MeleeDamageMultiplier /= meleeDamageMultiplier;
        }
    }
}

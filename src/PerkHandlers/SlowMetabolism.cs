/*
 * Makes the hero slower and lowers the damage it takes by scaling two multipliers on start and
 * dividing them back out on finish.
 */
namespace PerkHandlers
{
    /// <summary>40 percent less damage taken, 20 percent slower.</summary>
    public class SlowMetabolism : IPerkHandler
    {
        private const float speedMultiplier = 0.8f;
        private const float damageTakenMultiplier = 0.6f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.SpeedMultiplier *= speedMultiplier;
            hero.DamageTakenMultiplier *= damageTakenMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Dividing removes only this perk's factor. Speed 1.0 becomes 0.8, another perk's 1.5
            // makes it 1.2, and this line brings it to 1.5.
            hero.SpeedMultiplier /= speedMultiplier;
            hero.DamageTakenMultiplier /= damageTakenMultiplier;
        }
    }
}

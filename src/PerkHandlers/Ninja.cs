/*
 * Multiplies the hero's speed multiplier by 1.3 and adds 0.25 to its dodge chance at start,
 * reversing both at finish.
 */
namespace PerkHandlers
{
    /// <summary>30 percent faster, and a quarter of all attacks dodged.</summary>
    public class Ninja : IPerkHandler
    {
        private const float speedMultiplier = 1.3f;
        private const float dodgeChance = 0.25f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.SpeedMultiplier *= speedMultiplier;
            // Dodge chance is added, not multiplied: two instances give 0.5, and each subtracts
            // only its own 0.25.
            hero.DodgeChance += dodgeChance;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.SpeedMultiplier /= speedMultiplier;
            hero.DodgeChance -= dodgeChance;
        }
    }
}

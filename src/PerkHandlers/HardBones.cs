/*
 * Halves the hero's damage-taken multiplier at start and doubles it back at finish, so with
 * Doomed's 2 it reads 1 while both run.
 */
namespace PerkHandlers
{
    /// <summary>The hero takes half damage.</summary>
    public class HardBones : IPerkHandler
    {
        private const float damageTakenMultiplier = 0.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DamageTakenMultiplier *= damageTakenMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DamageTakenMultiplier /= damageTakenMultiplier;
        }
    }
}

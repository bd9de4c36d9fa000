/*
 * Multiplies the zombie system's shared speed multiplier by 0.1 at start and divides it back at
 * finish; with Scarebomb also active it reads 0.1 × 0.5 = 0.05.
 */
namespace PerkHandlers
{
    /// <summary>Zombies move at a tenth of their speed.</summary>
    public class Freezer : IPerkHandler
    {
        private const float speedMultiplier = 0.1f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SystemsManager.Instance.ZombiesSystem.SpeedMultiplier *= speedMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            SystemsManager.Instance.ZombiesSystem.SpeedMultiplier /= speedMultiplier;
        }
    }
}

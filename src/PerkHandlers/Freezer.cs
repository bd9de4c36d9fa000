namespace PerkHandlers
{
    /// <summary>
    /// Zombies move at a tenth of their speed while active.
    /// </summary>
    public class Freezer : IPerkHandler
    {
        /// <summary>
        /// Shared by all zombies; dividing by it undoes it even with other factors applied.
        /// </summary>
        private const float speedMultiplier = 0.1f;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SystemsManager.Instance.ZombiesSystem.SpeedMultiplier *= speedMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            SystemsManager.Instance.ZombiesSystem.SpeedMultiplier /= speedMultiplier;
        }
    }
}

namespace PerkHandlers
{
    /// <summary>
    /// The hero takes 40 percent less damage but moves 20 percent slower while active.
    /// </summary>
    public class SlowMetabolism : IPerkHandler
    {
        private const float speedMultiplier = 0.8f;
        private const float damageTakenMultiplier = 0.6f;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.SpeedMultiplier *= speedMultiplier;
            hero.DamageTakenMultiplier *= damageTakenMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.SpeedMultiplier /= speedMultiplier;
            hero.DamageTakenMultiplier /= damageTakenMultiplier;
        }
    }
}

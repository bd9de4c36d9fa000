namespace PerkHandlers
{
    /// <summary>
    /// Doubles the magazine size and makes the hero 25 percent slower while active.
    /// </summary>
    public class Heavyload : IPerkHandler
    {
        private const float magazineMultiplier = 2f;
        private const float speedMultiplier = 0.75f;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.MagazineSizeMultiplier *= magazineMultiplier;
            hero.SpeedMultiplier *= speedMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.MagazineSizeMultiplier /= magazineMultiplier;
            hero.SpeedMultiplier /= speedMultiplier;
        }
    }
}

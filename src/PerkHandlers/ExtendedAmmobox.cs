/*
 * Multiplies the hero's magazine size multiplier by 1.2 on start and divides by 1.2 on finish, so
 * it stacks with other factors; for example, 1.0 becomes 1.2 and then 1.0 again.
 */
namespace PerkHandlers
{
    public class ExtendedAmmobox : IPerkHandler
    {
        private const float magazineMultiplier = 1.2f;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.MagazineSizeMultiplier *= magazineMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.MagazineSizeMultiplier /= magazineMultiplier;
        }
    }
}

namespace PerkHandlers
{
    /// <summary>
    /// The hero deals 50 percent more damage while active.
    /// </summary>
    public class HotTempered : IPerkHandler
    {
        private const float damageMultiplier = 1.5f;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DamageMultiplier *= damageMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DamageMultiplier /= damageMultiplier;
        }
    }
}

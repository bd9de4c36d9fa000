namespace PerkHandlers
{
    /// <summary>Heals the hero by 5 percent of its maximum health a second.</summary>
    public class Regeneration : IPerkHandler
    {
        private const float healPerSecond = 0.05f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info) { }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            hero.Heal(hero.HeroStateInfo.MaxHealth * healPerSecond * deltaTime);
        }

        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

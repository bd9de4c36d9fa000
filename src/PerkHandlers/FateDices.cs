namespace PerkHandlers
{
    /// <summary>Uses a random perk of the mode's random pool.</summary>
    public class FateDices : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            PerksManager.Instance.UseRandomPerk(hero);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

namespace PerkHandlers
{
    /// <summary>Every zombie on the arena dies at once, each counted as a kill.</summary>
    public class TheEnd : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            ZombiesManager.Instance.KillAll();
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

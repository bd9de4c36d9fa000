namespace PerkHandlers
{
    /// <summary>
    /// The team earns double xp while active.
    /// </summary>
    public class ExpBooster : IPerkHandler
    {
        private const float xpMultiplier = 2f;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier *= xpMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier /= xpMultiplier;
        }
    }
}

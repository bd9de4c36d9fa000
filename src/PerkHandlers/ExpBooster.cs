/*
 * Multiplies the xp multiplier shared in GameStatisticManager by 2 at start and divides it back at
 * finish, so it composes with other xp perks: with Doomed active it reads 4, then 2 after this
 * ends.
 */
namespace PerkHandlers
{
    /// <summary>The team earns double xp.</summary>
    public class ExpBooster : IPerkHandler
    {
        private const float xpMultiplier = 2f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier *= xpMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier /= xpMultiplier;
        }
    }
}

/*
 * On start, adds 18% of the current XP and then kills the hero; for example, 1000 XP adds 180.
 * IsActive reports false, and the other callbacks do nothing.
 */
namespace PerkHandlers
{
    public class GrimDeal : IPerkHandler
    {
        public bool IsActive { get { return false; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            XpStateInfo xpStateInfo = GameStatisticManager.Instance.XpStateInfo;
            xpStateInfo.AddXp(xpStateInfo.Xp * 0.18f, true);

            hero.Kill();
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}

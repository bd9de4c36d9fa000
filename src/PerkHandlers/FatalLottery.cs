/*
 * Flips a single coin when the perk starts. If Random.value is below 0.5 the hero is killed;
 * otherwise 100000 XP is added. OnUpdate and OnFinish do nothing.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class FatalLottery : IPerkHandler
    {
        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            if (Random.value < 0.5f)
            {
                hero.Kill();
            }
            else
            {
                GameStatisticManager.Instance.XpStateInfo.AddXp(100000f, true);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}

/*
 * Spawns a double of the hero at start, copies the hero's aim to it on each update and destroys it
 * at finish.
 */
namespace PerkHandlers
{
    /// <summary>A double with the hero's weapon stands beside it and aims with it.</summary>
    public class Doppelganger : IPerkHandler
    {
        /// <summary>
        /// One double per handler instance; IsActive turns false once this double is no longer
        /// alive.
        /// </summary>
        private HeroController doppelganger;

        public bool IsActive => doppelganger.IsAlive;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            doppelganger = HeroesManager.Instance.InstantiateDoppelganger(hero);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            doppelganger.AimDirection = hero.AimDirection;
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            HeroesManager.Instance.DestroyDoppelganger(doppelganger);
        }
    }
}

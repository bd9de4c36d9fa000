/*
 * Sets the hero's RandomProjectiles flag at start and clears it at finish; as a plain bool, the
 * first overlapping instance to finish turns it off.
 */
namespace PerkHandlers
{
    /// <summary>Each shot fires the projectile of a random weapon.</summary>
    public class RandomBullets : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.RandomProjectiles = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.RandomProjectiles = false;
        }
    }
}

namespace PerkHandlers
{
    /// <summary>
    /// Each of the hero's shots fires the projectile of a random weapon while active.
    /// </summary>
    public class RandomBullets : IPerkHandler
    {
        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.RandomProjectiles = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.RandomProjectiles = false;
        }
    }
}

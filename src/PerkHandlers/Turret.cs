namespace PerkHandlers
{
    /// <summary>The hero turns into a turret that stands still and aims at the nearest zombie.</summary>
    public class Turret : IPerkHandler
    {
        private bool movingEnabled;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.PolymorphicEnambled = true;
            movingEnabled = hero.MovingEnabled;
            hero.MovingEnabled = false;
            hero.AutoAim = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.PolymorphicEnambled = false;
            hero.MovingEnabled = movingEnabled;
            hero.AutoAim = false;
        }
    }
}

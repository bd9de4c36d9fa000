namespace PerkHandlers
{
    /// <summary>Zombies around the hero are pushed back to the edge of a circle.</summary>
    public class BreathingRoom : IPerkHandler
    {
        private const float radius = 6f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            ZombiesManager.Instance.PushAway(hero.Position, radius);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

/*
 * Sets the hero's shot directions to eight on start and back to one on finish.
 */
namespace PerkHandlers
{
    /// <summary>Every shot of the hero flies in eight directions.</summary>
    public class WindRose : IPerkHandler
    {
        private const int directions = 8;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.ShotDirections = directions;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Always set to one, whatever the count was before the perk started.
            hero.ShotDirections = 1;
        }
    }
}

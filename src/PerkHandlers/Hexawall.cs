/*
 * Raises a Wall shape of hexes, size 6 and height 1, four units along the hero's heading, and
 * removes it by its handle at finish.
 */
namespace PerkHandlers
{
    /// <summary>Raises a wall of hexes across the hero's aim.</summary>
    public class Hexawall : IPerkHandler
    {
        private const float distance = 4f;
        private const float size = 6f;
        private const float height = 1f;
        private int id;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var aim = hero.Heading;
            // The heading is also passed as the shape's direction, so the wall is placed by the
            // aim taken at start.
            id = HexManager.Instance.CreateHexes(HexShape.Wall, hero.Position + aim * distance, aim, size, height);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            HexManager.Instance.RemoveHexes(id);
        }
    }
}

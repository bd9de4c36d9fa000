namespace PerkHandlers
{
    /// <summary>Sinks a wide pit of hexes ahead of the hero; zombies that step in fall.</summary>
    public class Hexapit : IPerkHandler
    {
        private const float distance = 4f;
        private const float size = 3f;
        private const float height = -2f;
        private int id;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var aim = hero.Heading;
            id = HexManager.Instance.CreateHexes(HexShape.Disc, hero.Position + aim * distance, aim, size, height);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            HexManager.Instance.RemoveHexes(id);
        }
    }
}

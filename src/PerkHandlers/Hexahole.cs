using UnityEngine;

namespace PerkHandlers
{
    /// <summary>
    /// Sinks a hole of hexes ahead of the hero while active; zombies that step in fall.
    /// </summary>
    public class Hexahole : IPerkHandler
    {
        private const float distance = 4f;
        /// <summary>
        /// Radius of the hole.
        /// </summary>
        private const float size = 1.5f;
        private const float height = -1f;
        private int id;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            Vector2 aim = hero.AimDirection != Vector2.zero ? hero.AimDirection.normalized : hero.transform.forward.XZ().normalized;
            id = HexManager.Instance.CreateHexes(HexShape.Disc, hero.Position + aim * distance, aim, size, height);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            HexManager.Instance.RemoveHexes(id);
        }
    }
}

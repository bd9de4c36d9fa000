using UnityEngine;

namespace PerkHandlers
{
    /// <summary>
    /// Raises a wall of hexes across the hero's aim while active.
    /// </summary>
    public class Hexawall : IPerkHandler
    {
        private const float distance = 4f;
        /// <summary>
        /// Length of the wall.
        /// </summary>
        private const float size = 6f;
        private const float height = 1f;
        private int id;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            Vector2 aim = hero.AimDirection != Vector2.zero ? hero.AimDirection.normalized : hero.transform.forward.XZ().normalized;
            id = HexManager.Instance.CreateHexes(HexShape.Wall, hero.Position + aim * distance, aim, size, height);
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

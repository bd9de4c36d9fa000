/*
 * Raises a ring of hexes of size 4 and height 1 centred on the hero's position at start, and
 * removes it by its handle at finish.
 */
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>Raises a ring of hexes around the hero.</summary>
    public class Hexaring : IPerkHandler
    {
        private const float size = 4f;
        private const float height = 1f;
        private int id;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // The centre is taken once, so the ring stays put as the hero moves.
            id = HexManager.Instance.CreateHexes(HexShape.Ring, hero.Position, Vector2.up, size, height);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            HexManager.Instance.RemoveHexes(id);
        }
    }
}

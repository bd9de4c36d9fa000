/*
 * Creates a ring of hexes at height −2 around the bunker, 2 units beyond its radius, and removes
 * that same group at finish.
 */
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>A moat of sunken hexes around the flag.</summary>
    public class FlagMoat : IPerkHandler
    {
        private const float gap = 2f;
        private const float height = -2f;
        /// <summary>
        /// Handle returned by CreateHexes; OnFinish passes it back so only this perk's hexes are
        /// removed.
        /// </summary>
        private int id;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            id = HexManager.Instance.CreateHexes(HexShape.Ring, TdManager.Instance.Bunker.Position, Vector2.up, TdManager.Instance.Bunker.Radius + gap, height);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            HexManager.Instance.RemoveHexes(id);
        }
    }
}

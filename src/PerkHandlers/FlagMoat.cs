using UnityEngine;

namespace PerkHandlers
{
    /// <summary>
    /// Sinks a moat of hexes around the flag while active; zombies that step in fall.
    /// </summary>
    public class FlagMoat : IPerkHandler
    {
        /// <summary>
        /// Gap between the bunker's radius and the moat.
        /// </summary>
        private const float gap = 2f;
        private const float height = -2f;
        private int id;

        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            id = HexManager.Instance.CreateHexes(HexShape.Ring, TdManager.Instance.Bunker.Position, Vector2.up, TdManager.Instance.Bunker.Radius + gap, height);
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

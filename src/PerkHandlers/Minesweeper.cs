/*
 * On each update, destroys every alive arena unit of type Mine whose distance from the hero is at
 * most 5.
 */
using System.Linq;

namespace PerkHandlers
{
    /// <summary>Mines near the hero are removed unexploded.</summary>
    public class Minesweeper : IPerkHandler
    {
        private const float radius = 5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info) { }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            // ToList snapshots the matches before the loop, so destroying units does not alter the
            // sequence being enumerated; a mine exactly 5 away is removed.
            foreach (BaseArenaUnitController mine in ArenaUnitsManager.Instance.AliveArenaUnits
                .Where(unit => unit.Type == ArenaUnitType.Mine && (unit.transform.localPosition.XZ() - hero.Position).magnitude <= radius).ToList())
            {
                ArenaUnitsManager.Instance.Destroy(mine);
            }
        }

        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

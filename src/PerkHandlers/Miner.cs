/*
 * Each update counts a timer down and, when it reaches zero, spawns a mine at the hero and records
 * it; at finish, recorded mines still alive are destroyed and the list is emptied.
 */
using System.Collections.Generic;
using System.Linq;

namespace PerkHandlers
{
    /// <summary>Drops a mine every two seconds; mines left at the end are removed.</summary>
    public class Miner : IPerkHandler
    {
        private const float interval = 2f;
        private List<BaseArenaUnitController> mines = new List<BaseArenaUnitController>();
        /// <summary>
        /// Starts at 0, so the first update spawns a mine at once.
        /// </summary>
        private float time;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info) { }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            time -= deltaTime;
            if (time <= 0)
            {
                // Adding rather than resetting keeps the overshoot: −0.1 becomes 1.9. At most one
                // mine spawns per update, even when deltaTime exceeds 2.
                time += interval;
                mines.Add(ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.Mine, hero.Position));
            }
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            foreach (BaseArenaUnitController mine in mines)
            {
                // Mines that already exploded or were removed are skipped.
                if (ArenaUnitsManager.Instance.AliveArenaUnits.Contains(mine))
                    ArenaUnitsManager.Instance.Destroy(mine);
            }
            mines.Clear();
        }
    }
}

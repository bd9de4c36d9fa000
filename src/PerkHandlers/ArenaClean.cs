/*
 * Acts only on start, by setting KillUnits on ArenaUnitsManager; this perk never clears the flag.
 */
namespace PerkHandlers
{
    /// <summary>The arena units are killed one by one.</summary>
    public class ArenaClean : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            ArenaUnitsManager.Instance.KillUnits = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

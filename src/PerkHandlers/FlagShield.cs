/*
 * Sets the bunker's Shielded flag at start and clears it at finish; as a plain bool it does not
 * count overlapping instances, so the first to finish removes the shield.
 */
namespace PerkHandlers
{
    /// <summary>The bunker takes no damage.</summary>
    public class FlagShield : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.Bunker.Shielded = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.Bunker.Shielded = false;
        }
    }
}

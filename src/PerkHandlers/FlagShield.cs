namespace PerkHandlers
{
    /// <summary>
    /// The bunker takes no damage while active.
    /// </summary>
    public class FlagShield : IPerkHandler
    {
        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.Bunker.Shielded = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.Bunker.Shielded = false;
        }
    }
}

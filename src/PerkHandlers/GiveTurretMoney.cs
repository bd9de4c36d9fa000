/*
 * Adds TdManager's TurretPrice to the team money once at start; the price is read at that moment
 * and nothing is undone at finish.
 */
namespace PerkHandlers
{
    /// <summary>Gives the team the price of one turret.</summary>
    public class GiveTurretMoney : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.Money += TdManager.Instance.TurretPrice;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

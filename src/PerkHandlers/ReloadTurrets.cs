/*
 * At start, calls SetWeapon on each alive turret with its current weapon type and its
 * IsWeaponTimed value, keeping both unchanged.
 */
namespace PerkHandlers
{
    /// <summary>Gives every armed turret a full magazine.</summary>
    public class ReloadTurrets : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (TurretController turret in TdManager.Instance.AliveTurrets)
            {
                // Turrets without a weapon are skipped, since reading Type through a null
                // GetWeapon() would throw.
                if (turret.GetWeapon() != null)
                    turret.SetWeapon(turret.GetWeapon().Type, turret.IsWeaponTimed);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

namespace PerkHandlers
{
    /// <summary>
    /// Gives every living turret that holds a weapon a fresh, full magazine of it.
    /// </summary>
    public class ReloadTurrets : IPerkHandler
    {
        public bool IsActive { get { return true; } }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (TurretController turret in TdManager.Instance.AliveTurrets)
            {
                if (turret.GetWeapon() != null)
                    turret.SetWeapon(turret.GetWeapon().Type, turret.IsWeaponTimed);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}

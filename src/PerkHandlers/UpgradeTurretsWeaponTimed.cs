/*
 * Replaces the weapon of each turret alive at perk start with one upgrade type, marked as timed,
 * and records each turret's previous weapon type so that OnFinish can give it back. RemoveTurret
 * drops a turret's record, so OnFinish no longer touches that turret. OnStart, RemoveTurret and
 * OnFinish share the record list, and OnFinish empties it.
 */
using System.Collections.Generic;

namespace PerkHandlers
{
    public class UpgradeTurretsWeaponTimed : IPerkHandler, IUpgradeTurretWeaponTimed
    {
        /// <summary>
        /// Pairs a turret with the weapon type it held before the upgrade; the type is None if the
        /// turret had no weapon.
        /// </summary>
        private class TurretWeapon
        {
            public TurretController turret;
            public WeaponType oldWeaponType;
        }

        private WeaponType upgradeWeaponType;
        private List<TurretWeapon> turretsWeapons = new List<TurretWeapon>();

        public UpgradeTurretsWeaponTimed(WeaponType type)
        {
            this.upgradeWeaponType = type;
        }

        public bool IsActive
        {
            get
            {
                return true;
            }
        }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (TurretController turret in TdManager.Instance.AliveTurrets)
            {
                turretsWeapons.Add(new TurretWeapon()
                {
                    turret = turret,
                    oldWeaponType = (turret.GetWeapon() != null ? turret.GetWeapon().Type : WeaponType.None)
                });

                turret.SetWeapon(upgradeWeaponType, true);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Gives each recorded turret its old type back, including None, without checking what
            // the turret holds now; the list is then cleared.
            for (int i = turretsWeapons.Count - 1; i >= 0; i--)
            {
                turretsWeapons[i].turret.SetWeapon(turretsWeapons[i].oldWeaponType, false);
            }

            turretsWeapons.Clear();
        }

        public void RemoveTurret(IWeaponOwner weaponOwner)
        {
            // Walks backwards so that RemoveAt does not shift entries that have not been checked
            // yet; every record for that owner is removed.
            for (int i = turretsWeapons.Count - 1; i >= 0; i--)
            {
                if (weaponOwner == turretsWeapons[i].turret)
                {
                    turretsWeapons.RemoveAt(i);
                }
            }
        }
    }
}

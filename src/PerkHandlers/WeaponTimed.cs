/*
 * Gives the perk's hero a timed weapon of one type. On finish it restores the type held before,
 * but only if the hero still holds that same timed weapon. OnStart must run first, because it sets
 * WeaponOwner, which IsActive and OnFinish read.
 */
namespace PerkHandlers
{
    public class WeaponTimed : IPerkHandler, IWeaponTimed
    {
        private WeaponType type;
        private WeaponType oldType;

        public IWeaponOwner WeaponOwner { get; set; }

        public bool IsActive { get { return (WeaponOwner.GetWeapon() != null && WeaponOwner.GetWeapon().Type == type && WeaponOwner.IsWeaponTimed); } }

        public WeaponTimed(WeaponType type)
        {
            this.type = type;
            this.oldType = WeaponType.None;
        }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            WeaponOwner = hero;
            // None when the hero had no weapon, so OnFinish would then hand back None.
            oldType = (WeaponOwner.GetWeapon() != null ? WeaponOwner.GetWeapon().Type : WeaponType.None);

            WeaponOwner.SetWeapon(type, true);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            if (WeaponOwner.GetWeapon() != null && WeaponOwner.GetWeapon().Type == type && WeaponOwner.IsWeaponTimed)
                WeaponOwner.SetWeapon(oldType, false);
        }
    }
}

/*
 * Gives every other living co-op hero who holds a weapon a timed weapon of one type for as long as
 * the perk lasts, and remembers each hero's previous weapon type by slot index 0 to 3. OnStart
 * fills that per-slot record, and both IsActive and OnFinish read it, so OnStart must run first.
 * OnFinish restores a slot only if that hero still holds the granted type as a timed weapon.
 */
namespace PerkHandlers
{
    public class CoopWeaponTimed : IPerkHandler
    {
        private WeaponType type;
        /// <summary>
        /// Previous weapon type for each hero slot; None marks a slot that was not given the
        /// weapon.
        /// </summary>
        private WeaponType[] oldWeaponsTypes = new WeaponType[4];

        public CoopWeaponTimed(WeaponType type)
        {
            this.type = type;
        }

        public bool IsActive
        {
            get
            {
                int activesCount = 0;

                for (int i = 0; i < 4; i++)
                {
                    HeroController coopHero = HeroesManager.Instance.GetHero(i);

                    // The perk counts as active while at least one slot recorded in OnStart still
                    // holds the granted type as a timed weapon.
                    if (oldWeaponsTypes[i] != WeaponType.None && coopHero.GetWeapon() != null && coopHero.GetWeapon().Type == type && coopHero.IsWeaponTimed)
                        activesCount++;
                }

                return (activesCount > 0);
            }
        }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            for (int i = 0; i < 4; i++)
            {
                // Cleared first so that a slot skipped this time does not keep a record from an
                // earlier start.
                oldWeaponsTypes[i] = WeaponType.None;
                HeroController coopHero = HeroesManager.Instance.GetHero(i);

                // The perk's own hero is left out, and dead heroes are skipped.
                if (coopHero != hero && coopHero.IsAlive)
                {
                    if (coopHero.GetWeapon() != null)
                    {
                        oldWeaponsTypes[i] = coopHero.GetWeapon().Type;
                        coopHero.SetWeapon(type, true);
                    }
                }
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            for (int i = 0; i < 4; i++)
            {
                HeroController coopHero = HeroesManager.Instance.GetHero(i);

                // If the hero has since switched to another weapon or lost the timed flag, the
                // slot is left as it is.
                if (oldWeaponsTypes[i] != WeaponType.None && coopHero.GetWeapon() != null 
                    && coopHero.GetWeapon().Type == type && coopHero.IsWeaponTimed)
                    coopHero.SetWeapon(oldWeaponsTypes[i], false);
            }
        }
    }
}

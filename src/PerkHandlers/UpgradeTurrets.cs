/*
 * Doubles the damage multiplier of each turret alive when the perk starts and halves those same
 * turrets on finish. Turrets placed later are not affected.
 */
using System.Collections.Generic;

namespace PerkHandlers
{
    /// <summary>Turrets alive at the start deal double damage.</summary>
    public class UpgradeTurrets : IPerkHandler
    {
        private const float damageMultiplier = 2f;

        private List<TurretController> turrets = new List<TurretController>();

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // The turrets are copied into this handler's list, so finishing reaches exactly the
            // ones that were boosted.
            turrets.AddRange(TdManager.Instance.AliveTurrets);
            foreach (TurretController turret in turrets)
                turret.DamageMultiplier *= damageMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            foreach (TurretController turret in turrets)
                turret.DamageMultiplier /= damageMultiplier;

            // Emptied so that a later start does not boost or restore old turrets again.
            turrets.Clear();
        }
    }
}

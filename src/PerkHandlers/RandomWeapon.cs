/*
 * At start, draws a weapon type from a fixed list of nine until it differs from the type the hero
 * holds, then passes it to SetWeapon with false as the second argument.
 */
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>Gives the hero a random timed-perk weapon other than the one it holds.</summary>
    public class RandomWeapon : IPerkHandler
    {
        private static readonly WeaponType[] types =
        {
            WeaponType.Uzi, WeaponType.Crossbow, WeaponType.M16, WeaponType.M60, WeaponType.Plasmagun,
            WeaponType.Flaregun, WeaponType.Pipyakagun, WeaponType.Volcano, WeaponType.Spreadgun
        };

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // With no weapon, heldType is None, which is not in the list, so the first draw is
            // kept.
            WeaponType heldType = hero.GetWeapon() != null ? hero.GetWeapon().Type : WeaponType.None;
            WeaponType type;
            do
            {
                // Random.Range with int bounds excludes the maximum, so indices run 0 to 8; a draw
                // equal to the held type is redrawn.
                type = types[Random.Range(0, types.Length)];
            }
            while (type == heldType);

            hero.SetWeapon(type, false);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

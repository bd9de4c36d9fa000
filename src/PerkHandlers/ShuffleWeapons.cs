/*
 * Deals the weapon types of every living hero that holds a weapon back out to those same heroes in
 * random order. The set of types stays the same, and a hero may get its own type back.
 */
using System.Collections.Generic;
using System.Linq;

namespace PerkHandlers
{
    /// <summary>Shuffles the weapons among the armed living heroes.</summary>
    public class ShuffleWeapons : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            List<HeroController> armedHeroes = HeroesManager.Instance.AlivePlayerHeroes.Where(coopHero => coopHero.GetWeapon() != null).ToList();
            // OrderBy computes each random key once per element, so the list comes out shuffled
            // and types[i] pairs with armedHeroes[i].
            List<WeaponType> types = armedHeroes.Select(coopHero => coopHero.GetWeapon().Type).OrderBy(type => UnityEngine.Random.value).ToList();
            for (int i = 0; i < armedHeroes.Count; i++)
                armedHeroes[i].SetWeapon(types[i], false);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

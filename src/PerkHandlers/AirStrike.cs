/*
 * An instant perk: on start it drops one area blast on each of up to five randomly chosen living
 * zombies.
 */
using System.Linq;
using UnityEngine;
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>Explosions hit up to five random zombies.</summary>
    public class AirStrike : IPerkHandler
    {
        private const int strikes = 5;
        private const float radius = 3f;
        private const float damage = 300f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Ordering by Random.value shuffles the living zombies; Take gives fewer strikes when
            // fewer than five are alive, and none when no zombie is alive.
            foreach (BaseZombieController zombie in ZombiesManager.Instance.AliveZombies.OrderBy(value => Random.value).Take(strikes))
            {
                ProjectilesManager.Instance.DamageArea(zombie.transform.localPosition.XZ(), radius, damage, CollisionLayer.Zombie);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

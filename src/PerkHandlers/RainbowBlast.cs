/*
 * At start, deals 200 damage to the zombie layer within 8 units of the hero and asks HexManager to
 * start a hex wave from the same spot.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>A blast around the hero and a hex wave rolling out from it.</summary>
    public class RainbowBlast : IPerkHandler
    {
        private const float radius = 8f;
        private const float damage = 200f;
        /// <summary>
        /// Not readonly because it is passed by ref, which C# does not allow for a readonly field
        /// outside a constructor.
        /// </summary>
        private HexWaveConfig wave = new HexWaveConfig(10f, 1f, 2f, 2.5f);

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            ProjectilesManager.Instance.DamageArea(hero.Position, radius, damage, CollisionLayer.Zombie);
            HexManager.Instance.CreateWave(hero.Position, ref wave);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

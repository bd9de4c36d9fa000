/*
 * Starts one hex wave at the point ArenaRadius along positive y from the origin when the perk
 * begins, and does nothing afterwards.
 */
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>A big hex wave rolls in from the arena's north edge.</summary>
    public class WaveNorth : IPerkHandler
    {
        /// <summary>
        /// Same four arguments as the other edge waves and larger than the hero-centred small
        /// wave's; it is passed by ref, so it lives in a field.
        /// </summary>
        private HexWaveConfig wave = new HexWaveConfig(15f, 1.5f, 3f, 4f);

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            HexManager.Instance.CreateWave(Vector2.up * HexManager.Instance.ArenaRadius, ref wave);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

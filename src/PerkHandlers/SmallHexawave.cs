/*
 * Starts one hex wave at the hero's position when the perk begins; the perk does nothing while it
 * runs or when it finishes.
 */
namespace PerkHandlers
{
    /// <summary>A small hex wave rolls out from the hero.</summary>
    public class SmallHexawave : IPerkHandler
    {
        /// <summary>
        /// CreateWave takes the config by ref, which needs a variable, so the config lives in a
        /// field.
        /// </summary>
        private HexWaveConfig wave = new HexWaveConfig(8f, 0.5f, 1.5f, 2f);

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            HexManager.Instance.CreateWave(hero.Position, ref wave);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

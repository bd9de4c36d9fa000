/*
 * Turns off ZombiesManager's AbleSee and sets the NightMode post effect at start, restoring true
 * and None at finish.
 */
namespace PerkHandlers
{
    /// <summary>Night falls and zombies lose sight of the heroes.</summary>
    public class Invisible : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            ZombiesManager.Instance.AbleSee = false;
            EffectsManager.Instance.Effect = GamePostEffect.EffectType.NightMode;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Both are plain values, so the first overlapping instance to finish restores sight
            // for all.
            ZombiesManager.Instance.AbleSee = true;
            EffectsManager.Instance.Effect = GamePostEffect.EffectType.None;
        }
    }
}

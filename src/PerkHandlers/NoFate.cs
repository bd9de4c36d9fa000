/*
 * Sets the hero's Immortal flag and the Glitch post effect at start, and resets them to false and
 * None at finish.
 */
namespace PerkHandlers
{
    /// <summary>No hit can kill the hero, under the glitch effect.</summary>
    public class NoFate : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Immortal = true;
            EffectsManager.Instance.Effect = GamePostEffect.EffectType.Glitch;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // These are plain values, so the first overlapping instance to finish ends both for
            // any other.
            hero.Immortal = false;
            EffectsManager.Instance.Effect = GamePostEffect.EffectType.None;
        }
    }
}

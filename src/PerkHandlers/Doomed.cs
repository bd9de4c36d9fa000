/*
 * Doubles the hero's damage-taken multiplier and the shared xp multiplier and switches the post
 * effect to OldFilm; OnFinish undoes each change.
 */
namespace PerkHandlers
{
    /// <summary>Double damage taken and double xp, under the old film effect.</summary>
    public class Doomed : IPerkHandler
    {
        private const float damageTakenMultiplier = 2f;
        private const float xpMultiplier = 2f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Multiplying on start and dividing on finish lets stacked perks undo in any order: 1
            // × 2 × 0.5 with HardBones is 1, and dividing out this 2 leaves 0.5.
            hero.DamageTakenMultiplier *= damageTakenMultiplier;
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier *= xpMultiplier;
            EffectsManager.Instance.Effect = GamePostEffect.EffectType.OldFilm;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DamageTakenMultiplier /= damageTakenMultiplier;
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier /= xpMultiplier;
            // Effect holds one value, so finishing resets it to None whichever perk set it last.
            EffectsManager.Instance.Effect = GamePostEffect.EffectType.None;
        }
    }
}

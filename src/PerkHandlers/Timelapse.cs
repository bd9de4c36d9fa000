using UnityEngine;

namespace PerkHandlers
{
    /// <summary>Half the time scale; the hero's perks still last as long in real time.</summary>
    public class Timelapse : IPerkHandler
    {
        private const float timeScaleMultiplier = 0.5f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            GameManager.Instance.TimeScale *= timeScaleMultiplier;
            PerksManager.Instance.SetDurationMultiplier(hero, PerksManager.Instance.GetDurationMultiplier(hero) * timeScaleMultiplier);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // A round reset sets the scale back to 1 before it finishes the perks.
            GameManager.Instance.TimeScale = Mathf.Min(1f, GameManager.Instance.TimeScale / timeScaleMultiplier);
            PerksManager.Instance.SetDurationMultiplier(hero, PerksManager.Instance.GetDurationMultiplier(hero) / timeScaleMultiplier);
        }
    }
}

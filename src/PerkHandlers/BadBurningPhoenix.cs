using VELTENOR.Entities;

namespace PerkHandlers
{
    /// <summary>A fire burst around the hero that burns heroes too: half the health of a full one.</summary>
    public class BadBurningPhoenix : IPerkHandler
    {
        private const float radius = 5f;
        private const float damage = 50f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            ProjectilesManager.Instance.DamageArea(hero.Position, radius, damage, CollisionLayer.AllFlesh);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

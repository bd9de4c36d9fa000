/*
 * Adds one to TdManager's FreeTurrets counter at start; finish leaves the counter alone, so an
 * unused free turret outlasts the perk.
 */
namespace PerkHandlers
{
    /// <summary>The next turret bought costs nothing.</summary>
    public class FreeTurret : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.FreeTurrets++;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

/*
 * Adds 100 to the team's shared money once at start; nothing is taken back at finish, so the grant
 * stays after the perk ends.
 */
namespace PerkHandlers
{
    /// <summary>Gives the team 100 money.</summary>
    public class FreeMoney : IPerkHandler
    {
        private const int money = 100;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.Money += money;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }
        public void OnFinish(HeroController hero, PerkConfig info) { }
    }
}

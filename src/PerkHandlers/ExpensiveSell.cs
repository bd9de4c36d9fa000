/*
 * Doubles TdManager's global sell price multiplier at start and halves it at finish; dividing
 * instead of resetting to 1 keeps other factors, so two instances give 4 and return to 2 when one
 * ends.
 */
namespace PerkHandlers
{
    /// <summary>Turrets sell for double.</summary>
    public class ExpensiveSell : IPerkHandler
    {
        private const float sellPriceMultiplier = 2f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.SellPriceMultiplier *= sellPriceMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime) { }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.SellPriceMultiplier /= sellPriceMultiplier;
        }
    }
}

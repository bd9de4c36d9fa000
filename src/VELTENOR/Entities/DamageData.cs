namespace VELTENOR.Entities
{
    /// <summary>
    /// Damage gathered by a receiver during one frame. Attackers add to it: attacksCount + 1,
    /// damage + amount, freezing = min(freezing, f); freezing is a speed factor (1 = none).
    /// </summary>
    public struct DamageData
    {
        public int attacksCount;
        public float damage;
        public float freezing;
    }
}

namespace VELTENOR.Entities
{
    /// <summary>Damage gathered by a receiver in one frame; freezing is a speed factor (1 = none).</summary>
    public struct DamageData
    {
        public int attacksCount;
        public float damage;
        public float freezing;
    }
}

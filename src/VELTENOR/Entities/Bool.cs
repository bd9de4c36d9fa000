namespace VELTENOR.Entities
{
    /// <summary>One-byte boolean for component arrays.</summary>
    public enum Bool : byte
    {
        False,
        True
    }
}

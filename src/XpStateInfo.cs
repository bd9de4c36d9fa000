/// <summary>Experience of the team: xp, level and unspent perk points (one per level up).</summary>
public class XpStateInfo
{
    private readonly float[] levelThresholds;

    public XpStateInfo(float[] levelThresholds)
    {
        this.levelThresholds = levelThresholds;
        Reset();
    }

    public float Xp { get; private set; }
    public int Level { get; private set; }
    public int Perks { get; private set; }
    /// <summary>Scales the xp of kills; perk rewards pass ignoreMultiplier.</summary>
    public float XpMultiplier { get; set; }

    public void AddXp(float xp, bool ignoreMultiplier)
    {
        Xp += ignoreMultiplier ? xp : xp * XpMultiplier;
        while (Level - 1 < levelThresholds.Length && Xp >= levelThresholds[Level - 1])
        {
            Level++;
            Perks++;
        }
    }

    public void UsePerk()
    {
        if (Perks > 0)
        {
            Perks--;
        }
    }

    public void Reset()
    {
        Xp = 0;
        Level = 1;
        Perks = 0;
        XpMultiplier = 1;
    }
}

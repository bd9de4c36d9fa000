/// <summary>
/// Health of a hero. In vault defence the bunker shares hero 0's instance, so both lose the same
/// health.
/// </summary>
public class HeroStateInfo
{
    public float Health;
    public float MaxHealth;

    public bool IsAlive => Health > 0;
}

/// <summary>Health of a hero; in vault defence the bunker shares hero 0's.</summary>
public class HeroStateInfo
{
    public float Health;
    public float MaxHealth;

    public bool IsAlive => Health > 0;
}

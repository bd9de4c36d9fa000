using UnityEngine;

/// <summary>A box on the floor for the first hero to touch it; it goes away when collected or timed out.</summary>
public class BonusController : MonoBehaviour
{
    [Header("Config")]
    [SerializeField]
    private BonusConfig config;

    private bool alive;
    private bool forceIdle;
    private float time;

    public float Radius => config.Radius;

    /// <summary>Slot in BonusesSystem, kept right by BonusesManager.</summary>
    public int EntityId { get; set; }

    public int Kind { get; set; }

    public void PrepareToStart()
    {
        alive = true;
        forceIdle = false;
        time = config.LifeTime;
    }

    public void PrepareToFinish()
    {
        alive = false;
    }

    public void Collect(HeroController hero)
    {
        if (!alive)
        {
            return;
        }
        if (config.Health > 0)
        {
            hero.Heal(config.Health);
            GameStatisticManager.Instance.AddHealthBoxes(1);
        }
        WeaponType[] weapons = config.Weapons;
        if (weapons.Length > 0)
        {
            hero.SetWeapon(weapons[Random.Range(0, weapons.Length)], false);
        }
        BonusesManager.Instance.Release(this);
    }

    /// <summary>An idle bonus stays where it is for good.</summary>
    public void EnableForceIdleState(bool enable)
    {
        forceIdle = enable;
    }

    private void Update()
    {
        if (alive && !forceIdle)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                BonusesManager.Instance.Release(this);
            }
        }
    }
}

/*
 * Runs one hero: health and damage rules, the current action and its timer, the weapon and its
 * shots, melee, and resurrecting another hero. Outside code sets the control and perk properties
 * and calls UpdateState each frame. UpdateState advances the action first, then the weapon, and
 * turns the shot count the weapon returns into projectiles. ResetState must run before a spawn,
 * because it sets IsAlive, full health and every perk back to its neutral value. Kill only flips
 * IsAlive; HeroesManager sees the change and moves the hero between systems.
 */
using System.Linq;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>A player's hero: health, action, weapon, melee and resurrection; UpdateHeroesSystem moves it.</summary>
public class HeroController : MonoBehaviour, IWeaponOwner
{
    [Header("Configs")]
    [SerializeField] private HeroConfig config;
    [SerializeField] private WeaponsConfig weaponsConfig;

    [Header("Zombies")]
    [SerializeField] private ZombieTargetPriority priority;

    private readonly HeroStateInfo heroStateInfo = new HeroStateInfo();
    private Weapon weapon;
    private HeroAction currentAction;
    /// <summary>
    /// Seconds spent in the current action. Setting CurrentAction zeroes it, and UpdateMelee relies
    /// on that to strike on the first frame.
    /// </summary>
    private float actionTime;

    /// <summary>Zero-based, -1 for a hero without a player.</summary>
    public int PlayerIndex { get; private set; } = -1;
    public HeroConfig Config => config;
    public HeroStateInfo HeroStateInfo => heroStateInfo;
    public bool IsAlive { get; private set; }
    public Vector2 Position => transform.localPosition.XZ();
    /// <summary>
    /// Falls back to the transform's facing when there is no aim, so melee still has a direction
    /// while the hero is not aiming.
    /// </summary>
    public Vector2 Heading => AimDirection != Vector2.zero ? AimDirection.normalized : transform.forward.XZ().normalized;

    #region Control (UpdateHeroesSystem, GameManager)
    public Vector2 MoveDirection { get; set; }
    public Vector2 AimDirection { get; set; }
    public float Speed { get; set; }
    public bool MovingEnabled { get; set; }
    public bool AimingEnabled { get; set; }
    public bool ResurrectEnabled { get; set; }

    public HeroAction CurrentAction
    {
        get => currentAction;
        set
        {
            currentAction = value;
            // The timer restarts on every assignment, even to the same action, so setting Melee
            // again during a swing strikes again.
            actionTime = 0;
        }
    }

    public bool IsActionWithInteraction => currentAction == HeroAction.Idle || currentAction == HeroAction.Melee;
    #endregion

    #region Perk flags and multipliers (all restored by ResetState)
    public bool DeathExplosion { get; set; }
    public float DodgeChance { get; set; }
    /// <summary>While above zero, attacks do no damage but each may kill the hero with this chance.</summary>
    public float PerAttackDeathChance { get; set; }
    public bool ReloadingBoost { get; set; }
    public float ReloadingTimeMultiplier { get; set; }
    public float MagazineSizeMultiplier { get; set; }
    public float SpeedMultiplier { get; set; }
    public bool FlipControls { get; set; }
    public bool FlipSticks { get; set; }
    public bool Noclip { get; set; }
    public bool PolymorphicEnambled { get; set; }
    public bool Untouchable { get; set; }
    public ZombieTargetPriority Priority { get; set; }
    public float DamageMultiplier { get; set; }
    public float MeleeDamageMultiplier { get; set; }
    public float DamageTakenMultiplier { get; set; }
    /// <summary>Each shot flies this many times, at even angles round the aim.</summary>
    public int ShotDirections { get; set; }
    /// <summary>Speed factor shots leave on the flesh they hit (1 = none).</summary>
    public float ShotsFreezing { get; set; }
    public bool PiercingShots { get; set; }
    public bool RandomProjectiles { get; set; }
    public bool AutoAim { get; set; }
    public float FireRateMultiplier { get; set; }
    public bool InfiniteAmmo { get; set; }
    /// <summary>A lethal hit spends one and restores full health.</summary>
    public int ExtraLives { get; set; }
    /// <summary>A lethal hit leaves 1 health.</summary>
    public bool Immortal { get; set; }
    #endregion

    #region Weapon
    public bool IsWeaponTimed { get; private set; }

    public float WeaponSpeedMultiplier => weapon != null ? weapon.Info.SpeedMultiplier : 1f;

    public Weapon GetWeapon() => weapon;

    public void SetWeapon(WeaponType type, bool timed)
    {
        weapon = Weapon.Create(weaponsConfig, type, MagazineSizeMultiplier);
        // Timed is recorded only when a weapon was actually created.
        IsWeaponTimed = weapon != null && timed;
    }

    public void Reload() => weapon?.Reload(MagazineSizeMultiplier, ReloadingTimeMultiplier);
    #endregion

    /// <summary>
    /// Negative multipliers clamp to 0: -0.5 gives 0, and 1.5 stays 1.5.
    /// </summary>
    public float GetNormalizedSpeedMultipliers() => Mathf.Max(0, SpeedMultiplier);

    public void Init(int playerIndex) => PlayerIndex = playerIndex;

    public void ResetState()
    {
        IsAlive = true;
        heroStateInfo.MaxHealth = heroStateInfo.Health = config.MaxHealth;
        weapon = null;
        CurrentAction = HeroAction.Idle;
        MoveDirection = AimDirection = Vector2.zero;
        // Chances return to 0 and multipliers to 1, the values at which they change nothing.
        Speed = DodgeChance = PerAttackDeathChance = 0;
        IsWeaponTimed = MovingEnabled = AimingEnabled = ResurrectEnabled = DeathExplosion = ReloadingBoost = false;
        FlipControls = FlipSticks = Noclip = PolymorphicEnambled = Untouchable = PiercingShots = false;
        RandomProjectiles = AutoAim = InfiniteAmmo = Immortal = false;
        ReloadingTimeMultiplier = MagazineSizeMultiplier = SpeedMultiplier = DamageMultiplier = MeleeDamageMultiplier = 1;
        DamageTakenMultiplier = ShotsFreezing = FireRateMultiplier = 1;
        // Restores the priority serialized on the prefab, so perks that changed Priority do not
        // outlive the spawn.
        Priority = priority;
        // One direction means a single shot straight along the aim.
        ShotDirections = 1;
        ExtraLives = 0;
    }

    public void Despawn()
    {
        IsAlive = false;
        weapon = null;
        IsWeaponTimed = false;
    }

    public void Heal(float amount)
    {
        if (IsAlive)
        {
            heroStateInfo.Health = Mathf.Min(heroStateInfo.MaxHealth, heroStateInfo.Health + amount);
        }
    }

    public void TakeDamage(ref DamageData damageData)
    {
        // Returns early for a dead or Untouchable hero, or when there are no attacks. The
        // attacksCount check also keeps the split below from dividing by zero.
        if (!IsAlive || Untouchable || damageData.attacksCount <= 0)
        {
            return;
        }

        // Total damage is split evenly across the attacks and then scaled. For example, 30 damage
        // in 3 attacks with DamageTakenMultiplier 2 costs 20 for each attack that lands.
        float damagePerAttack = damageData.damage / damageData.attacksCount * DamageTakenMultiplier;
        for (int i = 0; i < damageData.attacksCount; i++)
        {
            // Each attack rolls its own dodge, so with DodgeChance 0.5 about half of them miss.
            if (Random.value < DodgeChance)
            {
                continue;
            }

            // While this chance is set, an attack that is not dodged either kills at once or does
            // nothing; health never drops here.
            if (PerAttackDeathChance > 0)
            {
                if (Random.value < PerAttackDeathChance)
                {
                    Kill();
                    return;
                }

                continue;
            }

            heroStateInfo.Health -= damagePerAttack;
        }

        // The lethal outcome is judged once, after all attacks. Immortal takes precedence over
        // ExtraLives, and ExtraLives over death.
        if (heroStateInfo.Health <= 0)
        {
            if (Immortal)
            {
                heroStateInfo.Health = 1;
            }
            else if (ExtraLives > 0)
            {
                ExtraLives--;
                heroStateInfo.Health = heroStateInfo.MaxHealth;
            }
            else
            {
                Kill();
            }
        }
    }

    /// <summary>The hero falls at once; HeroesManager moves it to the dead system on its next update.</summary>
    public void Kill()
    {
        // Repeat calls are ignored, so the death explosion fires once per death.
        if (!IsAlive)
        {
            return;
        }

        IsAlive = false;
        heroStateInfo.Health = 0;
        // Resetting the action cancels a melee or resurrection in progress.
        CurrentAction = HeroAction.Idle;
        if (DeathExplosion)
        {
            // Uses the config's damage as is, without DamageMultiplier.
            ProjectilesManager.Instance.DamageArea(Position, config.DeathExplosionRadius, config.DeathExplosionDamage, config.HitsLayers);
        }
    }

    public void Resurrect(float health)
    {
        if (!IsAlive)
        {
            IsAlive = true;
            // Health is capped at MaxHealth, and the action goes back to Idle so the revived hero
            // takes input again.
            heroStateInfo.Health = Mathf.Min(health, heroStateInfo.MaxHealth);
            CurrentAction = HeroAction.Idle;
        }
    }

    public HeroController GetHeroToResurrect()
    {
        // Picks the nearest dead player hero other than this one, by squared distance, and returns
        // null when none is dead.
        return HeroesManager.Instance.DeadPlayerHeroes.Where(hero => hero != this)
            .OrderBy(hero => (hero.Position - Position).sqrMagnitude).FirstOrDefault();
    }

    public void UpdateState(float deltaTime)
    {
        // A zero or negative time step skips both the action timers and the weapon.
        if (!IsAlive || deltaTime <= 0)
        {
            return;
        }

        switch (currentAction)
        {
            case HeroAction.Melee:
                UpdateMelee(deltaTime);
                break;
            case HeroAction.Resurrecting:
                UpdateResurrecting(deltaTime);
                break;
        }

        if (weapon != null)
        {
            // The trigger counts as held only while idle, with aiming enabled and a non-zero aim,
            // so melee and resurrecting stop fire.
            bool trigger = currentAction == HeroAction.Idle && AimingEnabled && AimDirection != Vector2.zero;
            float reloadSpeed = ReloadingBoost && trigger ? config.ReloadingBoostMultiplier : 1f;
            // The returned count may be more than one, and each shot gets a full Shoot call.
            int shots = weapon.Update(deltaTime, trigger, MagazineSizeMultiplier, ReloadingTimeMultiplier, reloadSpeed, FireRateMultiplier, InfiniteAmmo);
            for (int i = 0; i < shots; i++)
            {
                Shoot();
            }
        }
    }

    private void Shoot()
    {
        var direction = AimDirection.normalized;
        // AutoAim replaces the stick direction only when a zombie is found.
        if (AutoAim && Tools.FindNearestZombiePosition(Position, out Vector2 zombiePosition))
        {
            direction = (zombiePosition - Position).normalized;
        }

        // A random projectile uses a weapon type from enum value 1 up to the value count minus
        // one, so value 0 is never chosen; the pick applies to this shot only.
        var projectile = RandomProjectiles ? weaponsConfig.Get((WeaponType)Random.Range(1, System.Enum.GetValues(typeof(WeaponType)).Length)).Projectile : weapon.Info.Projectile;
        for (int i = 0; i < ShotDirections; i++)
        {
            // Shots are spread evenly round the full circle; with 4 directions they leave at 0,
            // 90, 180 and 270 degrees from the aim.
            var shotDirection = MathTools.Rotate(direction, i * 2 * Mathf.PI / ShotDirections);
            ProjectilesManager.Instance.Shoot(projectile, Position, shotDirection, config.HitsLayers, DamageMultiplier, ShotsFreezing, PiercingShots);
        }
    }

    private void UpdateMelee(float deltaTime)
    {
        // The hit lands only on the first frame of the swing, while actionTime is still 0; after
        // that the action just waits out MeleeDuration.
        if (actionTime == 0)
        {
            // The strike is centred MeleeDistance ahead along Heading, and both damage multipliers
            // stack.
            ProjectilesManager.Instance.DamageArea(Position + Heading * config.MeleeDistance, config.MeleeRadius, config.MeleeDamage * DamageMultiplier * MeleeDamageMultiplier, config.HitsLayers);
        }

        actionTime += deltaTime;
        if (actionTime >= config.MeleeDuration)
        {
            CurrentAction = HeroAction.Idle;
        }
    }

    private void UpdateResurrecting(float deltaTime)
    {
        var hero = GetHeroToResurrect();
        // The target is looked up again every frame and the timer is not reset, so a closer dead
        // hero can take over the progress. The action stops as soon as no dead hero is in range.
        if (hero == null || (hero.Position - Position).sqrMagnitude >= config.ResurrectDistanceSqr)
        {
            CurrentAction = HeroAction.Idle;
            return;
        }

        actionTime += deltaTime;
        if (actionTime >= config.ResurrectDuration)
        {
            // Revives through HeroesManager so that the revive is counted.
            HeroesManager.Instance.ResurrectHero(hero, hero.HeroStateInfo.MaxHealth * config.ResurrectHealthFactor);
            CurrentAction = HeroAction.Idle;
        }
    }
}

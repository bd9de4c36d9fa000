/*
 * Tracks one weapon's magazine, reload timer and fire cooldown; Create builds it from the config
 * entry for a type, or returns null for None or an unconfigured type. Each frame, Update first
 * advances a running reload, then spends the cooldown on shots while ammo lasts, and starts Reload
 * when the magazine runs dry. The multipliers are passed on every call rather than stored, so the
 * magazine size is recomputed each time.
 */
using UnityEngine;

/// <summary>A held weapon: magazine, reloading and fire timing. The reserve is endless; an empty magazine reloads by itself.</summary>
public class Weapon
{
    private float cooldown;
    private float reloadTimeLeft;

    public Weapon(WeaponsConfig.WeaponInfo info, float magazineSizeMultiplier)
    {
        Info = info;
        Ammo = GetMagazineSize(magazineSizeMultiplier);
    }

    public WeaponType Type => Info.Type;
    public WeaponsConfig.WeaponInfo Info { get; }
    public int Ammo { get; private set; }
    public bool IsReloading => reloadTimeLeft > 0;

    public static Weapon Create(WeaponsConfig config, WeaponType type, float magazineSizeMultiplier)
    {
        var info = type != WeaponType.None ? config.Get(type) : null;
        return info != null ? new Weapon(info, magazineSizeMultiplier) : null;
    }

    private int GetMagazineSize(float magazineSizeMultiplier)
    {
        // Rounds the scaled size and keeps at least one round: 8 × 1.5 gives 12, while 2 × 0.2
        // gives 0.4, which rounds to 0 and is raised to 1.
        return Mathf.Max(1, Mathf.RoundToInt(Info.MagazineSize * magazineSizeMultiplier));
    }

    public void Reload(float magazineSizeMultiplier, float reloadingTimeMultiplier)
    {
        int magazineSize = GetMagazineSize(magazineSizeMultiplier);
        if (IsReloading || Ammo >= magazineSize)
        {
            return;
        }

        reloadTimeLeft = Info.ReloadTime * reloadingTimeMultiplier;
        // A reload time of zero or less refills the magazine at once instead of waiting for
        // Update.
        if (reloadTimeLeft <= 0)
        {
            reloadTimeLeft = 0;
            Ammo = magazineSize;
        }
    }

    /// <summary>Advances reloading and firing; returns the shots fired in this step (a released trigger saves none up).</summary>
    public int Update(float deltaTime, bool trigger, float magazineSizeMultiplier, float reloadingTimeMultiplier, float reloadSpeed, float fireRateMultiplier = 1f, bool infiniteAmmo = false)
    {
        if (IsReloading)
        {
            reloadTimeLeft -= deltaTime * reloadSpeed;
            if (reloadTimeLeft > 0)
            {
                return 0;
            }

            reloadTimeLeft = 0;
            // A finished reload falls through to firing, so shots can come in the same step the
            // magazine is refilled.
            Ammo = GetMagazineSize(magazineSizeMultiplier);
        }

        cooldown -= deltaTime;
        if (!trigger)
        {
            cooldown = Mathf.Max(cooldown, 0);
            return 0;
        }

        int shots = 0;
        // Several shots can come in one step: with FireInterval 0.1, fireRateMultiplier 1 and
        // deltaTime 0.25 from cooldown 0, cooldown goes -0.25, -0.15, -0.05, 0.05, firing 3 shots.
        while (cooldown <= 0 && Ammo > 0)
        {
            shots++;
            if (!infiniteAmmo)
            {
                Ammo--;
            }

            cooldown += Info.FireInterval / fireRateMultiplier;
        }

        if (Ammo == 0)
        {
            Reload(magazineSizeMultiplier, reloadingTimeMultiplier);
        }

        return shots;
    }
}

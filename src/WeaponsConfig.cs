/*
 * Serialized table of per-weapon settings, read by type through Get; Weapon.Create builds a Weapon
 * from the entry it returns.
 */
using System;
using UnityEngine;

/// <summary>Numbers of every weapon: fire interval, magazine, reload time, holder's speed factor and projectile.</summary>
[CreateAssetMenu(fileName = "WeaponsConfig", menuName = "ScriptableObjects/WeaponsConfig")]
public class WeaponsConfig : ScriptableObject
{
    [Serializable]
    public class WeaponInfo
    {
        [SerializeField] private WeaponType type;
        [SerializeField] private float fireInterval;
        [SerializeField] private int magazineSize;
        [SerializeField] private float reloadTime;
        [SerializeField] private float speedMultiplier;
        [SerializeField] private ProjectileConfig projectile;

        public WeaponType Type => type;
        public float FireInterval => fireInterval;
        public int MagazineSize => magazineSize;
        public float ReloadTime => reloadTime;
        public float SpeedMultiplier => speedMultiplier;
        public ProjectileConfig Projectile => projectile;
    }

    [SerializeField] private WeaponInfo[] weapons;

    public WeaponInfo Get(WeaponType type)
    {
        // Array.Find returns the first entry with this type, so a later duplicate is never used; a
        // missing type logs an error and returns null, which Weapon.Create turns into no weapon.
        var info = Array.Find(weapons, weapon => weapon.Type == type);
        if (info == null)
        {
            Debug.LogError("Weapon not configured " + type);
        }

        return info;
    }
}

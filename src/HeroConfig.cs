/*
 * Holds a hero's tuning values as an asset made in the editor. Each private serialized field has a
 * read-only property, and HeroController and HeroesManager read them for body radius, health,
 * melee, death explosion, reload boost and resurrection.
 */
using UnityEngine;
using VELTENOR.Entities;

/// <summary>Numbers of a hero: movement, body, health, attacks and resurrection.</summary>
[CreateAssetMenu(fileName = "HeroConfig", menuName = "ScriptableObjects/HeroConfig")]
public class HeroConfig : ScriptableObject
{
    [Header("Movement")]
    [SerializeField] private float speed;
    /// <summary>
    /// HeroesManager also uses this as the entity's collision radius, and places a doppelganger two
    /// radii to the right of its hero.
    /// </summary>
    [SerializeField] private float radius;

    /// <summary>A hero whose height leaves this band (fallen into a pit, thrown up) dies.</summary>
    [Header("Alive height band")]
    [SerializeField] private float minAliveY;
    [SerializeField] private float maxAliveY;

    [Header("Health")]
    [SerializeField] private float maxHealth;

    [Header("Attacks")]
    [SerializeField] private CollisionLayer hitsLayers;
    [SerializeField] private float meleeDistance;
    [SerializeField] private float meleeRadius;
    [SerializeField] private float meleeDamage;
    [SerializeField] private float meleeDuration;
    /// <summary>
    /// Kill deals this area damage only while the hero's DeathExplosion perk is on.
    /// </summary>
    [SerializeField] private float deathExplosionRadius;
    [SerializeField] private float deathExplosionDamage;

    [Header("Reloading")]
    [SerializeField] private float reloadingBoostMultiplier;

    [Header("Resurrection")]
    [SerializeField] private float resurrectDistance;
    [SerializeField] private float resurrectDuration;
    /// <summary>
    /// Share of the revived hero's MaxHealth it comes back with; 0.5 on a max of 100 gives 50.
    /// </summary>
    [SerializeField] private float resurrectHealthFactor;

    public float Speed => speed;
    public float Radius => radius;
    public float MinAliveY => minAliveY;
    public float MaxAliveY => maxAliveY;
    public float MaxHealth => maxHealth;
    public CollisionLayer HitsLayers => hitsLayers;
    public float MeleeDistance => meleeDistance;
    public float MeleeRadius => meleeRadius;
    public float MeleeDamage => meleeDamage;
    public float MeleeDuration => meleeDuration;
    public float DeathExplosionRadius => deathExplosionRadius;
    public float DeathExplosionDamage => deathExplosionDamage;
    public float ReloadingBoostMultiplier => reloadingBoostMultiplier;
    /// <summary>
    /// Squared, so callers compare it with sqrMagnitude and need no square root; a distance of 3
    /// gives 9.
    /// </summary>
    public float ResurrectDistanceSqr => resurrectDistance * resurrectDistance;
    public float ResurrectDuration => resurrectDuration;
    public float ResurrectHealthFactor => resurrectHealthFactor;
}

/*
 * Holds the serialized tuning for one arena unit kind, exposed read-only through properties so
 * other code cannot change the asset at runtime. The explosion and trigger fields default to zero
 * when not set, while count, radius, health and material sound have non-zero defaults.
 */
using UnityEngine;

/// <summary>One arena unit kind; a mine dies as soon as a zombie comes within its trigger distance.</summary>
[CreateAssetMenu(fileName = "ArenaUnitConfig", menuName = "ScriptableObjects/ArenaUnitConfig")]
public class ArenaUnitConfig : ScriptableObject
{
    [SerializeField]
    private ArenaUnitType type;
    [SerializeField]
    private int maxCount = 1;
    [SerializeField]
    private float radius = 0.5f;
    [SerializeField]
    private float health = 10f;
    [SerializeField]
    private MaterialSound materialSound = MaterialSound.Concrete;

    [Header("Explosion")]
    [SerializeField]
    private float explosionRadius;
    [SerializeField]
    private float explosionDamage;

    [Header("Trigger")]
    [SerializeField]
    private float triggerDistance;

    public ArenaUnitType Type => type;
    public int MaxCount => maxCount;
    public float Radius => radius;
    public float Health => health;
    public MaterialSound MaterialSound => materialSound;
    public float ExplosionRadius => explosionRadius;
    public float ExplosionDamage => explosionDamage;
    public float TriggerDistance => triggerDistance;
}

/*
 * Per-kind zombie settings edited as an asset, grouped into body, attack, kill reward and rhino
 * values, each exposed read-only, with its default set beside its field.
 */
using UnityEngine;

/// <summary>Numbers of one zombie kind; the rhino values are for RhinoBossZombieController.</summary>
[CreateAssetMenu(fileName = "ZombieConfig", menuName = "ScriptableObjects/ZombieConfig")]
public class ZombieConfig : ScriptableObject
{
    [Header("Body")]
    [SerializeField]
    private float health = 10f;
    [SerializeField]
    private float speed = 1f;
    /// <summary>
    /// ZombiesManager reads this as the entity radius of each spawned zombie or rhino.
    /// </summary>
    [SerializeField]
    private float radius = 0.4f;

    [Header("Attack")]
    [SerializeField]
    private float attackDamage = 10f;
    [SerializeField]
    private float attackCooldown = 1f;
    [SerializeField]
    private float attackDistance = 0.3f;

    [Header("Kill reward")]
    [SerializeField]
    private float xp = 1f;
    [SerializeField]
    private int money = 1;

    [Header("Rhino")]
    [SerializeField]
    private float rotationSpeed = 90f;
    [SerializeField]
    private float stunDuration = 1f;

    public float Health => health;
    public float Speed => speed;
    public float Radius => radius;
    public float AttackDamage => attackDamage;
    public float AttackCooldown => attackCooldown;
    public float AttackDistance => attackDistance;
    public float Xp => xp;
    public int Money => money;
    /// <summary>Degrees per second.</summary>
    public float RotationSpeed => rotationSpeed;
    public float StunDuration => stunDuration;
}

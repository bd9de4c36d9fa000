/*
 * Asset that holds one projectile kind's settings: its type, visual effects, movement and hit
 * behaviours, count, spread and damage numbers, and hit sounds per surface material. Enum-valued
 * settings are stored in type-info wrappers that keep the enum name as a string and resolve it on
 * load. The properties expose the resolved values read-only.
 */
using System;
using CustomAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "ProjectileConfig", menuName = "ScriptableObjects/ProjectileConfig")]
public class ProjectileConfig : ScriptableObject
{
    [SerializeField]
    [Expand("type")]
    private ProjectileTypeInfo projectile;

    /// <summary>
    /// Several alive effects can be configured, and AliveEffect picks one of them at random.
    /// </summary>
    [SerializeField]
    [Expand(false, "type")]
    private EffectTypeInfo[] aliveEffects;

    [SerializeField]
    [Expand("type")]
    private EffectTypeInfo hitEffect;

    [SerializeField]
    [Expand("type")]
    private ProjectileMoveTypeInfo moveType;

    [SerializeField]
    [Expand("type")]
    private ProjectileHitTypeInfo hitFleshType;

    [SerializeField]
    [Expand("type")]
    private ProjectileHitTypeInfo hitObstacleType;

    [SerializeField]
    [Expand("type")]
    private ProjectileHitTypeInfo destroyType;

    [SerializeField]
    private int count = 1;

    [SerializeField]
    private float radius = 0.1f;

    [SerializeField]
    private float duration = 1f;

    [SerializeField]
    private float speed = 1f;

    [SerializeField]
    private float acceleration;
    
    [SerializeField]
    private float damage;

    [SerializeField]
    private float speedRandom;

    [SerializeField]
    private float angleRandom;

    [SerializeField]
    private float sector;

    [Header("Hit Sounds")]
    [SerializeField]
    private AudioClip[] hitFleshAudioClips;

    [SerializeField]
    private AudioClip[] hitConcreteAudioClips;

    [SerializeField]
    private AudioClip[] hitMetalAudioClips;

    public ProjectileType Type
    {
        get { return projectile.Type; }
    }

    /// <summary>
    /// Each read draws a fresh index in [0, Length), so two reads can return different effects.
    /// </summary>
    public EffectType AliveEffect
    {
        get { return aliveEffects[UnityEngine.Random.Range(0, aliveEffects.Length)].Type; }
    }

    public EffectType HitEffect
    {
        get { return hitEffect.Type; }
    }

    public ProjectileMoveType MoveType
    {
        get { return moveType.Type; }
    }

    public ProjectileHitType HitFleshType
    {
        get { return hitFleshType.Type; }
    }

    public ProjectileHitType HitObstacleType
    {
        get { return hitObstacleType.Type; }
    }

    public ProjectileHitType DestroyType
    {
        get { return destroyType.Type; }
    }

    /// <summary>
    /// Picks the clip array for the surface material. It returns null for any other material, or
    /// when that array is unassigned or empty, and otherwise returns a random clip from it. With
    /// three metal clips, Range(0, 3) yields index 0, 1 or 2.
    /// </summary>
    public AudioClip GetHitAudioClip(MaterialSound materialSound)
    {
        AudioClip[] clips;

        switch (materialSound)
        {
            case MaterialSound.Flesh:
                clips = hitFleshAudioClips;
                break;
            case MaterialSound.Concrete:
                clips = hitConcreteAudioClips;
                break;
            case MaterialSound.Metal:
                clips = hitMetalAudioClips;
                break;
            default:
                clips = null;
                break;
        }
        
        if (clips == null || clips.Length == 0)
            return null;

        return clips[UnityEngine.Random.Range(0, clips.Length)];
    }

    public int Count
    {
        get { return count; }
    }

    public float Radius
    {
        get { return radius; }
    }

    public float Duration
    {
        get { return duration; }
    }

    public float Speed
    {
        get { return speed; }
    }

    public float Acceleration
    {
        get { return acceleration; }
    }

    public float Damage
    {
        get { return damage; }
    }

    public float SpeedRandom
    {
        get { return speedRandom; }
    }

    public float AngleRandom
    {
        get { return angleRandom; }
    }

    public float Sector
    {
        get { return sector; }
    }
}

using UnityEngine;

/// <summary>What a bonus gives: health, a random weapon of the list, or both; it lies for lifeTime.</summary>
[CreateAssetMenu(fileName = "BonusConfig", menuName = "ScriptableObjects/BonusConfig")]
public class BonusConfig : ScriptableObject
{
    [SerializeField]
    private float radius = 0.5f;
    [SerializeField]
    private float lifeTime = 15f;
    [SerializeField]
    private float health;
    [SerializeField]
    private WeaponType[] weapons;

    public float Radius => radius;
    public float LifeTime => lifeTime;
    public float Health => health;
    public WeaponType[] Weapons => weapons ?? new WeaponType[0];
}

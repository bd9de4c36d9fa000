using System;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// Projectile type stored as text and parsed after deserialization, so assets survive changes to the
/// enum's numeric values.
/// </summary>
[Serializable]
public struct ProjectileTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(ProjectileType))]
    private string type;

    public ProjectileType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (ProjectileType)Enum.Parse(typeof(ProjectileType), type);
        }
        catch (Exception)
        {
            Type = ProjectileType.Bullet;

            Debug.LogWarning("Can not parse ProjectileType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

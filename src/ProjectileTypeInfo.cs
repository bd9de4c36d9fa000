using System;
using CustomAttributes;
using UnityEngine;

/// <summary>Projectile type stored as text, so assets survive changes to the enum's numeric values.</summary>
[Serializable]
public struct ProjectileTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(ProjectileType))]
    private string type;

    public ProjectileType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        if (!Enum.TryParse(type, out ProjectileType value))
        {
            Debug.LogWarning("Can not parse ProjectileType type " + type);
        }
        Type = value;
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

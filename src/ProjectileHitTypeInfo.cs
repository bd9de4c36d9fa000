/*
 * Serialized wrapper that stores a projectile hit type as its enum name string and parses it into
 * ProjectileHitType after deserialization. A name that won't parse falls back to Simple and logs a
 * warning.
 */
using System;
using CustomAttributes;
using UnityEngine;

[Serializable]
public struct ProjectileHitTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(ProjectileHitType))]
    private string type;

    public ProjectileHitType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (ProjectileHitType)Enum.Parse(typeof(ProjectileHitType), type);
        }
        catch (Exception)
        {
            Type = ProjectileHitType.Simple;

            Debug.LogWarning("Can not parse ProjectileHitType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

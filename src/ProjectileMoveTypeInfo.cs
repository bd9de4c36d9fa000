using System;
using CustomAttributes;
using UnityEngine;

/// <summary>Move type stored as text, so assets survive changes to the enum's numeric values.</summary>
[Serializable]
public struct ProjectileMoveTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(ProjectileMoveType))]
    private string type;

    public ProjectileMoveType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        if (!Enum.TryParse(type, out ProjectileMoveType value))
        {
            Debug.LogWarning("Can not parse ProjectileMoveType type " + type);
        }
        Type = value;
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

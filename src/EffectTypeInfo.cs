using System;
using CustomAttributes;
using UnityEngine;

/// <summary>Effect type stored as text, so assets survive changes to the enum's numeric values.</summary>
[Serializable]
public struct EffectTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(EffectType))]
    private string type;

    public EffectType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        if (!Enum.TryParse(type, out EffectType value))
        {
            Debug.LogWarning("Can not parse EffectType type " + type);
        }
        Type = value;
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

using System;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// Effect type stored as text and parsed after deserialization, so assets survive changes to the
/// enum's numeric values.
/// </summary>
[Serializable]
public struct EffectTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(EffectType))]
    private string type;

    public EffectType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (EffectType)Enum.Parse(typeof(EffectType), type);
        }
        catch (Exception)
        {
            Type = EffectType.None;

            Debug.LogWarning("Can not parse EffectType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

using System;
using CustomAttributes;
using UnityEngine;

/// <summary>Floor drawing type stored as text, so assets survive changes to the enum's numeric values.</summary>
[Serializable]
public struct HexDrawingTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(HexDrawingType))]
    private string type;

    public HexDrawingType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        if (!Enum.TryParse(type, out HexDrawingType value))
        {
            Debug.LogWarning("Can not parse HexDrawingType type " + type);
        }
        Type = value;
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

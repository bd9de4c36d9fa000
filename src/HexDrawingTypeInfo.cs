using System;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// Floor drawing type stored as text and parsed after deserialization, so assets survive changes
/// to the enum's numeric values.
/// </summary>
[Serializable]
public struct HexDrawingTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(HexDrawingType))]
    private string type;

    public HexDrawingType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (HexDrawingType)Enum.Parse(typeof(HexDrawingType), type);
        }
        catch (Exception)
        {
            Type = HexDrawingType.Flat;

            Debug.LogWarning("Can not parse HexDrawingType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

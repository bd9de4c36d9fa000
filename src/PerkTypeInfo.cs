/*
 * Holds a perk type as its enum name string in serialized data and resolves it to a PerkType after
 * each deserialization. A name that won't parse falls back to AirStrike and logs a warning. Name
 * returns the stored string unchanged.
 */
using System;
using CustomAttributes;
using UnityEngine;

[Serializable]
public struct PerkTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(PerkType))]
    private string type;

    public PerkType Type { get; private set; }

    public string Name
    {
        get { return type; }
    }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (PerkType)Enum.Parse(typeof(PerkType), type);
        }
        catch (Exception)
        {
            Type = PerkType.AirStrike;

            Debug.LogWarning("Can not parse PerkType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

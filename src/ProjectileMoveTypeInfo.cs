using System;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// Move type stored as text and parsed after deserialization, so assets survive changes to the
/// enum's numeric values.
/// </summary>
[Serializable]
public struct ProjectileMoveTypeInfo : ISerializationCallbackReceiver
{
    [SerializeField]
    [EnumAsString(typeof(ProjectileMoveType))]
    private string type;

    public ProjectileMoveType Type { get; private set; }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        try
        {
            Type = (ProjectileMoveType)Enum.Parse(typeof(ProjectileMoveType), type);
        }
        catch (Exception)
        {
            Type = ProjectileMoveType.Linear;

            Debug.LogWarning("Can not parse ProjectileMoveType type " + type);
        }
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
}

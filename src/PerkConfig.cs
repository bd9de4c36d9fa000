/*
 * A serialized description of one perk: its type, class, mode, duration, pool flags, text ids and
 * icons, all read through properties.
 */
using System;
using CustomAttributes;
using UnityEngine;

/// <summary>One perk: duration 0 is instant, a positive one timed, infinity lasts with no end.</summary>
[Serializable]
public class PerkConfig
{
    /// <summary>
    /// Type is read through the PerkTypeInfo wrapper rather than stored as a plain enum.
    /// </summary>
    [SerializeField, Expand("type")] private PerkTypeInfo type;
    [SerializeField] private PerkClassType classType;
    [SerializeField] private PerkModeType modeType;
    [SerializeField] private float duration;

    /// <summary>random: drawn by PerksManager.UseRandomPerk; restorable: offered again by RestorePerks after use.</summary>
    [Header("Pools")]
    [SerializeField] private bool random;
    [SerializeField] private bool restorable;

    [Header("Texts")]
    [SerializeField, EnumAsString(typeof(LocalizationKey), "PERK_NAME")] private string nameId = "";
    [SerializeField, EnumAsString(typeof(LocalizationKey), "PERK_DESC")] private string descriptionId = "";

    [Header("Icons")]
    [SerializeField] private Sprite icon;
    [SerializeField] private Sprite iconFade;

    public PerkType Type => type.Type;
    public PerkClassType ClassType => classType;
    public PerkModeType ModeType => modeType;
    public float Duration => duration;
    public bool Random => random;
    public bool Restorable => restorable;
    public string NameId => nameId;
    public string DescriptionId => descriptionId;
    public Sprite Icon => icon;
    public Sprite IconFade => iconFade;
    /// <summary>
    /// Only a finite positive duration counts as temporary: 10 is temporary, while 0, a negative
    /// value and infinity are not.
    /// </summary>
    public bool IsTemporary => duration > 0f && !float.IsInfinity(duration);
}

using System;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// One perk of the perks config. A duration of 0 makes the perk instant, a positive one timed, and
/// infinity keeps its effect with no end.
/// </summary>
[Serializable]
public class PerkConfig
{
    [SerializeField]
    [Expand("type")]
    private PerkTypeInfo type;

    [SerializeField]
    private PerkClassType classType;

    [SerializeField]
    private PerkModeType modeType;

    [SerializeField]
    private float duration;

    [Header("Pools")]
    [SerializeField]
    private bool random;

    [SerializeField]
    private bool restorable;

    [Header("Texts")]
    [SerializeField]
    [EnumAsString(typeof(LocalizationKey), "PERK_NAME")]
    private string nameId = "";

    [SerializeField]
    [EnumAsString(typeof(LocalizationKey), "PERK_DESC")]
    private string descriptionId = "";

    [Header("Icons")]
    [SerializeField]
    private Sprite icon;

    [SerializeField]
    private Sprite iconFade;

    public PerkType Type { get { return type.Type; } }

    public PerkClassType ClassType { get { return classType; } }

    public PerkModeType ModeType { get { return modeType; } }

    public float Duration { get { return duration; } }

    /// <summary>
    /// Drawn by PerksManager.UseRandomPerk.
    /// </summary>
    public bool Random { get { return random; } }

    /// <summary>
    /// Offered again by PerksManager.RestorePerks after it was used.
    /// </summary>
    public bool Restorable { get { return restorable; } }

    public string NameId { get { return nameId; } }

    public string DescriptionId { get { return descriptionId; } }

    public Sprite Icon { get { return icon; } }

    public Sprite IconFade { get { return iconFade; } }

    /// <summary>
    /// A timed perk, the only kind tracked on the HUD; the perk menu shows its timed marker.
    /// </summary>
    public bool IsTemporary { get { return duration > 0f && !float.IsInfinity(duration); } }
}

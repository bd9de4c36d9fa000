using UnityEngine;

/// <summary>Full-screen effect of a camera; None shows the picture unchanged.</summary>
public class GamePostEffect : MonoBehaviour
{
    public enum EffectType
    {
        None,
        CityOfSin,
        Glitch,
        OldFilm,
        NightMode
    }

    [SerializeField] private EffectType type = EffectType.None;

    public EffectType Type
    {
        get => type;
        set => type = value;
    }
}

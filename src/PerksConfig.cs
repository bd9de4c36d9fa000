using UnityEngine;

/// <summary>Every perk of the game; each mode offers those whose mode flags include it.</summary>
[CreateAssetMenu(fileName = "PerksConfig", menuName = "ScriptableObjects/PerksConfig")]
public class PerksConfig : ScriptableObject
{
    [SerializeField] private PerkConfig[] perks;

    public PerkConfig[] Perks => perks;
}

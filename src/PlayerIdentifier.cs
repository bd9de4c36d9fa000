using TiltFive;
using UnityEngine;

/// <summary>Marks the root of one player's UI (menus, HUD, announcer) with that player.</summary>
[DisallowMultipleComponent]
public class PlayerIdentifier : MonoBehaviour
{
    [SerializeField] private PlayerIndex playerIndex = PlayerIndex.One;

    public PlayerIndex PlayerIndex => playerIndex;
}

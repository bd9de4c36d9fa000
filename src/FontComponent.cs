using UnityEngine;

/// <summary>
/// Marks a text that uses the game's display font; the Announcement requires it.
/// </summary>
[DisallowMultipleComponent]
public class FontComponent : MonoBehaviour
{
}

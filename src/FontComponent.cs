using UnityEngine;

/// <summary>Marker the Announcement requires.</summary>
[DisallowMultipleComponent]
public class FontComponent : MonoBehaviour
{
}

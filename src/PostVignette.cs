using UnityEngine;

/// <summary>
/// Darkened screen edges of a camera, shown while the component is enabled.
/// </summary>
public class PostVignette : MonoBehaviour
{
}

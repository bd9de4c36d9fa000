using UnityEngine;

/// <summary>Vignette of a camera, shown while enabled.</summary>
public class PostVignette : MonoBehaviour
{
}

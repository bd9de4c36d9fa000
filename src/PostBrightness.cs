using UnityEngine;

/// <summary>Brightness factor of a camera's picture; 1 leaves it unchanged.</summary>
public class PostBrightness : MonoBehaviour
{
    [SerializeField] private float brightness = 1.0f;

    public float Brightness
    {
        get => brightness;
        set => brightness = value;
    }
}

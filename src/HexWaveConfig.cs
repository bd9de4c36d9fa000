using System;
using UnityEngine;

/// <summary>A ring wave on the hex floor: it grows at speed, lifts its rim by amplitude and fades out.</summary>
[Serializable]
public struct HexWaveConfig
{
    [SerializeField]
    private float speed;

    [SerializeField]
    private float amplitude;

    [SerializeField]
    private float width;

    [SerializeField]
    private float duration;

    public HexWaveConfig(float speed, float amplitude, float width, float duration)
    {
        this.speed = speed;
        this.amplitude = amplitude;
        this.width = width;
        this.duration = duration;
    }

    public float Speed => speed;
    public float Amplitude => amplitude;
    public float Width => width;
    public float Duration => duration;
}

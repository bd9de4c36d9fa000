using UnityEngine;

/// <summary>Easing curves in the (time, begin, change, duration) form.</summary>
public static class EaseTools
{
    /// <summary>Elastic overshoot that settles at begin + change; the period is 0.3 of the duration.</summary>
    public static float OutElasticMenu(float t, float b, float c, float d)
    {
        if (d <= 0)
        {
            return b + c;
        }

        if (t <= 0)
        {
            return b;
        }

        t /= d;
        if (t >= 1)
        {
            return b + c;
        }

        float period = d * 0.3f;
        float shift = period / 4;
        return c * Mathf.Pow(2, -10 * t) * Mathf.Sin((t * d - shift) * (2 * Mathf.PI) / period) + c + b;
    }
}

using UnityEngine;

/// <summary>Conversions between the ground plane (x, z) and 2D positions (x, y).</summary>
public static class MathTools
{
    public static Vector3 XAY(this Vector2 v, float y) => new Vector3(v.x, y, v.y);

    public static Vector2 XZ(this Vector3 v) => new Vector2(v.x, v.z);

    /// <summary>Rotates clockwise by the angle in radians, as a positive yaw turns on the floor.</summary>
    public static Vector2 Rotate(Vector2 v, float angle)
    {
        float cos = Mathf.Cos(angle);
        float sin = Mathf.Sin(angle);
        return new Vector2(v.x * cos + v.y * sin, v.y * cos - v.x * sin);
    }
}

using UnityEngine;

/// <summary>Pointy-top hex grid of 81 x 81 cells in axial (q, r) coordinates, centred on (40, 40).</summary>
public static class HexTools
{
    public const int GridSize = 81;
    public const int GridCenter = 40;
    public const float HexSize = 0.43f;

    private const float sqrt3 = 1.7320508f;

    /// <summary>Ground position (x, z) to the (q, r) of the hex under it.</summary>
    public static Vector2 PosToQR(Vector2 pos)
    {
        float q = (sqrt3 / 3f * pos.x - pos.y / 3f) / HexSize;
        float r = (2f / 3f * pos.y) / HexSize;
        float s = -q - r;
        float roundQ = Mathf.Round(q);
        float roundR = Mathf.Round(r);
        float roundS = Mathf.Round(s);
        float diffQ = Mathf.Abs(roundQ - q);
        float diffR = Mathf.Abs(roundR - r);
        float diffS = Mathf.Abs(roundS - s);
        if (diffQ > diffR && diffQ > diffS)
        {
            roundQ = -roundR - roundS;
        }
        else if (diffR > diffS)
        {
            roundR = -roundQ - roundS;
        }
        return new Vector2(roundQ + GridCenter, roundR + GridCenter);
    }

    public static Vector2 QRToPos(int q, int r)
    {
        q -= GridCenter;
        r -= GridCenter;
        return new Vector2(HexSize * sqrt3 * (q + r * 0.5f), HexSize * 1.5f * r);
    }
}

using System;
using UnityEngine;

/// <summary>
/// 2-D transform for AF sprite quads: flip, then scale, then rotate, then offset. The AF data is
/// authored with y pointing down. AF_SPRITE_ANI negates y for the local corner points it passes in,
/// but not for the layer position. So Translate subtracts pos.y, and a positive rotation (degrees)
/// turns clockwise on screen.
/// </summary>
public class SxMatrix
{
    // Row-major 2x2 linear part; identity until SetMatrix.
    private float m00 = 1f, m01 = 0f;
    private float m10 = 0f, m11 = 1f;

    public SxMatrix()
    {
    }

    public void SetMatrix(float scaleX, float scaleY, float rot, bool flipX, bool flipY)
    {
        float sx = flipX ? -scaleX : scaleX;
        float sy = flipY ? -scaleY : scaleY;

        // Clockwise on screen is a negative angle in y-up space.
        double rad = -rot * Math.PI / 180.0;
        float c = (float)Math.Cos(rad);
        float s = (float)Math.Sin(rad);

        m00 = c * sx;
        m01 = -s * sy;
        m10 = s * sx;
        m11 = c * sy;
    }

    /// <summary>
    /// Transforms a corner point (y up) and moves it by the layer position (y down). z is kept.
    /// </summary>
    public Vector3 Translate(Vector2 pos, Vector3 local)
    {
        float x = m00 * local.x + m01 * local.y + pos.x;
        float y = m10 * local.x + m11 * local.y - pos.y;
        return new Vector3(x, y, local.z);
    }
}

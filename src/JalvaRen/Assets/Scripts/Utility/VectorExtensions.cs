/*
 * Vector2 extensions for a clockwise perpendicular, rotation by degrees about z, and a cone test.
 */
using UnityEngine;

public static class Vector2Extensions
{
    public static Vector2 ClockwisePerpendicular(this Vector2 v)
    {
        return new Vector2(v.y, v.x * -1);
    }

    public static Vector2 RotatedBy(this Vector2 v, float angle)
    {
        return Quaternion.Euler(0,0,angle) * v;
    }

    public static bool WithinAngle(this Vector2 v, Vector2 origin, Vector2 direction, float angle)
    {
        // angle is the full width of the cone, so 90 accepts directions under 45 degrees either
        // side of direction; the boundary itself fails.
        return Vector2.Angle(v - origin, direction) < angle * 0.5f;
    }
}

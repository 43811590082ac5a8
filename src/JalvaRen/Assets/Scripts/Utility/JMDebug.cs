/*
 * Draws a box's four edges with Debug.DrawLine from two opposite corners, in white by default. The
 * lines last one frame, so a caller redraws them every frame to keep the box visible.
 */
using UnityEngine;

public static class JMDebug
{
    public static void DrawBox(Vector2 bottomLeft, Vector2 topRight)
    {
        DrawBox(bottomLeft, topRight, Color.white);
    }
    public static void DrawBox(Vector2 bottomLeft, Vector2 topRight, Color colour)
    {
        // Each corner draws the two edges that meet at it.
        Debug.DrawLine(bottomLeft, new Vector2(topRight.x, bottomLeft.y), colour);
        Debug.DrawLine(bottomLeft, new Vector2(bottomLeft.x, topRight.y), colour);
        Debug.DrawLine(topRight, new Vector2(topRight.x, bottomLeft.y), colour);
        Debug.DrawLine(topRight, new Vector2(bottomLeft.x, topRight.y), colour);
    }
}

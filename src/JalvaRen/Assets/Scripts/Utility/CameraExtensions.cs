/*
 * Extension methods that give an orthographic camera's visible world rectangle. Extents works out
 * the half-size from orthographicSize and the screen aspect, and BoundsMin and BoundsMax offset
 * the camera position by that half-size.
 */
using UnityEngine;

public static class CameraExtensions
{
    public static Vector2 BoundsMin(this Camera camera)
    {
        return (Vector2)camera.transform.position - camera.Extents();
    }

    public static Vector2 BoundsMax(this Camera camera)
    {
        return (Vector2)camera.transform.position + camera.Extents();
    }

    public static Vector2 Extents(this Camera camera)
    {
        if (camera.orthographic)
        {
            // The half-width is the half-height times the screen aspect, so size 5 on a 1920x1080
            // screen gives about (8.89, 5).
            return new Vector2(camera.orthographicSize * Screen.width / Screen.height, camera.orthographicSize);
        }
        // A perspective camera logs an error and yields a zero vector, so both bounds collapse to
        // the camera position.
        Debug.LogError("Camera is not orthographic!", camera);
        return default;
    }
}

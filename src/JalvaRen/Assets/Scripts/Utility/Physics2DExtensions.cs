/*
 * Drives a Rigidbody2D toward a point by overwriting its velocity on every call, and draws that
 * velocity as a debug ray.
 */
using UnityEngine;

public static class Physics2DExtensions
{
    public static void MoveToPosition(this Rigidbody2D rigidbody2D, Vector3 position, float maxSpeed)
    {
        Vector2 direction = position - rigidbody2D.gameObject.transform.position;
        // Within one unit the offset is not normalised, so speed falls with distance: a target 0.5
        // away at maxSpeed 4 gives speed 2. The z of the offset is dropped.
        if(direction.sqrMagnitude > 1)
        {
            direction = direction.normalized;
        }
        direction *= maxSpeed;
        Debug.DrawRay(rigidbody2D.gameObject.transform.position, direction);
        rigidbody2D.velocity = direction;
    }
}

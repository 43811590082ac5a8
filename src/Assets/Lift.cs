/*
 * Runs a set of child platforms that all move at one velocity along the line from the first child
 * to a point past the last. Each platform wraps back to the start once it has travelled the full
 * length. The direction for each world is serialized, and Flip, called by DualWorldProperties,
 * picks it from InRightWorld.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A class for a lift.
/// </summary>
public class Lift : MonoBehaviour {

    [SerializeField]
    private bool rightWorldDir = true;
    [SerializeField]
    private bool leftWorldDir;
    [SerializeField]
    private Vector3 distanceBetweenPlatforms;
    [SerializeField]
    private float maxSpeed = 5;

    Vector3 start;
    Vector3 end;
    float distanceFromStartToEnd;
    bool currentWorldDir;
    List<GameObject> platforms;

    void Awake() {
        platforms = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++) {
            platforms.Add(transform.GetChild(i).gameObject);
        }
        // Requires at least one child. The end lies one platform spacing beyond the last child, so
        // the loop length includes that gap.
        start = platforms[0].transform.position;
        end = platforms[platforms.Count - 1].transform.position + distanceBetweenPlatforms;
        distanceFromStartToEnd = (end - start).magnitude;
        currentWorldDir = rightWorldDir;
        SetPlatformVelocities();
    }
    void Update() {
        foreach (GameObject platform in platforms) {
            if (currentWorldDir) {
                // Moving forward, a platform farther than the full length from start is put back
                // at start. Moving backward, the same test against end puts it back at end.
                if ((platform.transform.position - start).magnitude > distanceFromStartToEnd) {
                    platform.transform.position = start;
                }
            } else {
                if ((platform.transform.position - end).magnitude > distanceFromStartToEnd) {
                    platform.transform.position = end;
                }
            }
        }
    }
    /// <summary>
    /// Flip the lift to go the other way.
    /// </summary>
    public void Flip() {
        currentWorldDir = DualWorldController.InRightWorld ? rightWorldDir : leftWorldDir;
        SetPlatformVelocities();
    }
    /// <summary>
    /// Sets the platform velocities.
    /// </summary>
    void SetPlatformVelocities() {
        foreach (GameObject platform in platforms) {
            // Velocity is set on each child's Rigidbody2D, so every child needs one; the sign
            // follows currentWorldDir.
            platform.rigidbody2D.velocity 
                = (end - start).normalized * maxSpeed * (currentWorldDir ? 1 : -1);
        }
    }
}

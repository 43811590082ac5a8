/*
 * Moves a platform back and forth between two transforms through its Rigidbody2D velocity, tilting
 * it by angleToMovement against the direction of travel. Update measures the distance from the
 * point the platform left. Once that exceeds the start-to-end length, it starts ChangeDirection,
 * which blends the velocity and tilt to the reverse over changeDirDuration. Flip, called on a
 * world change, runs the same reversal in 0.05 s, and SetStatus shows or hides the platform.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A class for a moving platform.
/// </summary>
public class MovingPlatformController : MonoBehaviour {

    [SerializeField]
    Transform start;
    [SerializeField]
    Transform end;
    [SerializeField]
    float maxSpeed = 3.5f;
    [SerializeField]
    float changeDirDuration = 0.5f;
    [SerializeField]
    float angleToMovement = 20f; // In degrees
    float distanceFromStartToEnd;
    /// <summary>
    /// True while heading to end. It decides which anchor Update measures from and toggles at the
    /// end of each reversal.
    /// </summary>
    bool towardsEnd = true;
    /// <summary>
    /// Keeps ChangeDirection from running twice at once, whether it is started from Update or from
    /// Flip.
    /// </summary>
    bool changingDirection;

    void Awake() {
        distanceFromStartToEnd = (end.position - start.position).magnitude;
        rigidbody2D.velocity = (end.position - start.position).normalized * maxSpeed;
        // The tilt sign is opposite to the x direction, so moving right gives -20 degrees.
        transform.rotation = Quaternion.Euler(0f, 0f, angleToMovement * - Mathf.Sign(rigidbody2D.velocity.x));
    }
    void Update() {
        if (!changingDirection) {
            if (towardsEnd) {
                // The reversal starts once the platform has gone past end, or past start on the
                // way back, not when it reaches it.
                if ((transform.position - start.position).magnitude > distanceFromStartToEnd) {
                    StartCoroutine("ChangeDirection", changeDirDuration);
                }
            } else {
                if ((transform.position - end.position).magnitude > distanceFromStartToEnd) {
                    StartCoroutine("ChangeDirection", changeDirDuration);
                }
            }
        }
    }
    /// <summary>
    /// Reverses the platform's direction over the given duration.
    /// </summary>
    IEnumerator ChangeDirection(float duration) {
        if (changingDirection) {
            yield break;
        }
        changingDirection = true;

        float changeDirTime = 0f;
        Vector2 startVel = rigidbody2D.velocity;
        // The new direction always uses maxSpeed, whatever the current speed.
        Vector2 endVel = maxSpeed * -1 * startVel.normalized;
        Quaternion startRot = transform.rotation;
        // Matches the Awake rule applied to the reversed velocity: a platform moving right now
        // ends at +20 degrees, moving left.
        Quaternion endRot = Quaternion.Euler(0f, 0f, angleToMovement * Mathf.Sign(rigidbody2D.velocity.x));
        while (changeDirTime < 1) {
            rigidbody2D.velocity = Vector2.Lerp(startVel, endVel, changeDirTime);
            transform.rotation = Quaternion.Lerp(startRot, endRot, changeDirTime);
            changeDirTime += (Time.deltaTime / duration);
            yield return null;
        }
        // Sets the exact end values, because the loop stops before the blend reaches 1.
        rigidbody2D.velocity = endVel;
        transform.rotation = endRot;
        towardsEnd = !towardsEnd;
        changingDirection = false;
    }
    /// <summary>
    /// Flip this instance.
    /// </summary>
    public void Flip() {
        StartCoroutine("ChangeDirection", 0.05f);
    }
    /// <summary>
    /// Set whether the platform is rendered and whether it has a collider.
    /// </summary>
    public void SetStatus(bool status) {
        collider2D.enabled = status;
        GetComponent<SpriteRenderer>().enabled = status;
    }
}

/*
 * Moves the camera to track Lass each frame. A horizontal deadzone keeps small moves from shifting
 * the view, the camera leads a fixed distance ahead of her facing, and it eases vertically toward
 * a point above her last ground height. When she leaves the viewport, the Respawn coroutine pans
 * the camera to her, and Update leaves the position alone while respawnInProgress is set. Flip is
 * started by DualWorldController; it spins the camera 180 degrees about y and blends the
 * background colour, timed by DualWorldController.FlipDuration. Reset stops both coroutines by
 * name and restores the starting state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A class to controll the movement of the camera.
/// </summary>
public class CameraController : MonoBehaviour {

    /// <summary>
    /// Lass's transform. Awake reads the Lass and Rigidbody2D components from it, so it must carry
    /// both.
    /// </summary>
    [SerializeField]
    Transform lassTransform;
    [SerializeField]
    Color rightWorldBackground;
    [SerializeField]
    Color leftWorldBackground;

    Lass lass;
    Rigidbody2D lassRigidbody2D;
    Vector2 startPos;
    /// <summary>
    /// Set while the Respawn coroutine runs. While it is true, Update skips the visibility check
    /// and all tracking, so Respawn is not started twice.
    /// </summary>
    bool respawnInProgress = false;
    float respawnPanDuration = 0.75f; // In seconds
    /// <summary>
    /// Centre of the horizontal deadzone in world x. The camera only moves in x while Lass is more
    /// than deadzoneXRadius from it.
    /// </summary>
    float deadzoneXPos;
    float distanceForCameraToLead = 1.2f;
    float deadzoneXRadius = 2.25f; // The distance on either side of it where the deadzone is
    /// <summary>
    /// Time.time when Lass last had non-zero x velocity. Update waits resetDeadZoneTime seconds
    /// from it before recentring the deadzone.
    /// </summary>
    float resetDeadZoneTimer;
    float resetDeadZoneTime = 1.5f;
    /// <summary>
    /// Target camera y. It is updated only while Lass is on the ground, so a jump does not pull the
    /// camera up unless she rises above it.
    /// </summary>
    float desiredYPos;
    /// <summary>
    /// Lower bounds for the camera position. Every position write is clamped to them, and there is
    /// no upper bound.
    /// </summary>
    float minX = -11.24f;
    float minY = 0f;
    /// <summary>
    /// Fixed step in world units applied per Update call while the camera catches up on each axis;
    /// it is not scaled by deltaTime.
    /// </summary>
    float maxSpeedX = 0.25f;
    float maxSpeedY = 0.07f;

    /// <summary>
    /// Use this for initialisation.
    /// </summary>
    void Awake() {
        // The camera's own start position, which Reset restores.
        startPos = transform.position;
        lass = lassTransform.gameObject.GetComponent<Lass>();
        lassRigidbody2D = lass.GetComponent<Rigidbody2D>();
        deadzoneXPos = lass.transform.position.x;
        resetDeadZoneTimer = Time.time;
        Camera.main.backgroundColor = rightWorldBackground;
    }
    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset() {
        // StopCoroutine with a string only stops coroutines started by that string name, which is
        // how Update and Flip start them.
        StopCoroutine("Respawn");
        StopCoroutine("FlipCoroutine");
        transform.position = startPos;
        transform.rotation = Quaternion.identity;
        respawnInProgress = false;
        deadzoneXPos = lass.transform.position.x;
        resetDeadZoneTimer = Time.time;
        Camera.main.backgroundColor = rightWorldBackground;
    }
    /// <summary>
    /// Respawns the camera controller.
    /// </summary>
    /// <returns>The respawn.</returns>
    IEnumerator Respawn() {
        respawnInProgress = true;
        deadzoneXPos = lassTransform.position.x;
        // This local shadows the field, so the pan starts from wherever the camera is now rather
        // than from the level start.
        Vector2 startPos = transform.position;
        float panTime = 0f;

        // panTime runs from 0 to 1 over respawnPanDuration seconds. The target is re-read each
        // frame, so the pan follows Lass if she moves. With a deltaTime of 0.015, each frame adds
        // 0.02, which is about 50 frames for 0.75 s.
        while (panTime < 1) {
            float leadDistance = (lass.FacingRight ? distanceForCameraToLead : -distanceForCameraToLead);
            Vector3 newPos = new Vector3(Mathf.Lerp(startPos.x, lassTransform.position.x + leadDistance, panTime),
                                         Mathf.Lerp(startPos.y, lassTransform.position.y, panTime));
            panTime += (Time.deltaTime / respawnPanDuration);
            newPos.x = Mathf.Clamp(newPos.x, minX, Mathf.Infinity);
            newPos.y = Mathf.Clamp(newPos.y, minY, Mathf.Infinity);
            transform.position = newPos;
            yield return null;
        }
        respawnInProgress = false;
    }
    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update() {
        Vector3 pos = transform.position;

        // Display the x deadzone
        Debug.DrawLine(new Vector3(deadzoneXPos - deadzoneXRadius, lassTransform.position.y),
                       new Vector3(deadzoneXPos + deadzoneXRadius, lassTransform.position.y), Color.green);
        // Viewport coordinates run from 0 to 1 across the visible area, so a value outside (0,1)
        // on either axis means Lass is off screen.
        float xViewPortPos = Camera.main.WorldToViewportPoint(lassTransform.position).x;
        float yViewportPos = Camera.main.WorldToViewportPoint(lassTransform.position).y;

        // If Lass isn't visible, respawn the camera
        if (!respawnInProgress) {
            if (!(xViewPortPos > 0 && xViewPortPos < 1 && yViewportPos > 0 && yViewportPos < 1)) {
                StartCoroutine("Respawn");
            }
        }

        if (!respawnInProgress) {
            // Set movement along the x-axis
            if (Mathf.Abs(lassTransform.position.x - deadzoneXPos) > deadzoneXRadius) {
                // Moves the deadzone so Lass sits at its trailing edge. For example, moving right
                // at x=10 with radius 2.25 puts the centre at 7.75. Mathf.Sign returns 1 for zero
                // velocity, so a stationary Lass gets the centre on her left.
                deadzoneXPos = lassTransform.position.x - Mathf.Sign(lassRigidbody2D.velocity.x) * deadzoneXRadius;
                // The target is the lead distance ahead of the way Lass faces; for example, x=10
                // facing left gives 8.8.
                float desiredXPos = lassTransform.position.x + (lass.FacingRight ? distanceForCameraToLead : -distanceForCameraToLead);
                // Snaps when within 0.3 units and otherwise steps by maxSpeedX. Because the snap
                // range is wider than the step, the camera cannot oscillate around the target.
                if (Mathf.Abs(transform.position.x - desiredXPos) < 0.3f) {
                    pos.x = desiredXPos;
                } else {
                    pos.x = pos.x + Mathf.Sign(desiredXPos - transform.position.x) * maxSpeedX;
                }
            }

            // We're going to reset the x-movement deadzone if the player hasn't moved for a bit
            // and they're approximately in the middle of the screen
            if (lassRigidbody2D.velocity.x == 0) {
                // Requires exactly zero x velocity for more than 1.5 s, with Lass in the middle
                // 30% of the screen horizontally.
                if (Time.time - resetDeadZoneTimer > resetDeadZoneTime) {
                    if (xViewPortPos > 0.35f && xViewPortPos < 0.65f) {
                        // New dead zone is directly beneath Lass
                        deadzoneXPos = lassTransform.position.x;
                    }
                }
            } else {
                resetDeadZoneTimer = Time.time;
            }

            // Set movement along the y-axis
            if (lass.OnGround) {
                // While Lass is grounded, the camera aims 1.5 units above her.
                desiredYPos = lassTransform.position.y + 1.5f;
            }
            // The condition reduces to OnGround or Lass being above desiredYPos. In the air, the
            // camera only eases toward the stored grounded height once she rises above it.
            if (lass.OnGround || (!lass.OnGround && lassTransform.position.y > desiredYPos)) {
                // The snap threshold equals the step maxSpeedY, so a step never overshoots the
                // target.
                if (Mathf.Abs(transform.position.y - desiredYPos) < 0.07f) {
                    pos.y = desiredYPos;
                } else {
                    pos.y = pos.y + Mathf.Sign(desiredYPos - transform.position.y) * maxSpeedY;
                }
            }
            // Set movement along y if Lass has jumped above a threshold
            if (!lass.OnGround) {
                // Check for the player jumping above or falling below the view
                if (yViewportPos > 0.9f) {
                    // Jumping into the top 10% of the view while rising puts the camera directly 5
                    // units below Lass, overriding the eased y set above. Falling into the bottom
                    // 10% does the mirror image.
                    if (lassRigidbody2D.velocity.y > 0) {
                        pos.y = lassTransform.position.y - 5f;
                    }
                } else if (yViewportPos < 0.1f) {
                    if (lassRigidbody2D.velocity.y < 0) {
                        pos.y = lassTransform.position.y + 5f;
                    }
                }
            }
            pos.x = Mathf.Clamp(pos.x, minX, Mathf.Infinity);
            pos.y = Mathf.Clamp(pos.y, minY, Mathf.Infinity);
            transform.position = pos;
        }
    }
    /// <summary>
    /// Flip the camera to the opposite world.
    /// </summary>
    public void Flip() {
        StartCoroutine("FlipCoroutine");
    }
    /// <summary>
    /// Rotates 180 degrees from the current y angle, so repeated flips alternate between the two
    /// facings. The colours are chosen from InRightWorld before DualWorldController toggles it
    /// halfway through the flip.
    /// </summary>
    IEnumerator FlipCoroutine() {
        float flipTime = 0f;
        float startRot = transform.rotation.eulerAngles.y;
        float targetRot = startRot + 180f;
        Color startColour = DualWorldController.InRightWorld ? rightWorldBackground : leftWorldBackground;
        Color targetColour = DualWorldController.InRightWorld ? leftWorldBackground : rightWorldBackground;
        while (flipTime < 1) {
            float rot = Mathf.Lerp(startRot, targetRot, flipTime);
            transform.rotation = Quaternion.Euler(0f, rot, 0f);
            Camera.main.backgroundColor = Color.Lerp(startColour, targetColour, flipTime);
            flipTime += (Time.deltaTime / DualWorldController.FlipDuration);
            yield return null;
        }
        // Sets the exact end rotation, because the loop stops before flipTime reaches 1.
        transform.rotation = Quaternion.Euler(0f, targetRot, 0f);
    }
}

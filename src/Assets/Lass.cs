/*
 * Drives the player character. Update detects ground contact with a box under the circle collider,
 * picks the animation trigger, mirrors the sprite by facing and samples input. FixedUpdate turns
 * that input into forces, caps the speed and applies a variable-height jump. Horizontal input is
 * reversed in the left world. Checkpoints store a respawn position, facing and number, which Die
 * restores; Reset returns everything to the start point.
 */
using UnityEngine;

/// <summary>
/// A class for the Lass character.
/// </summary>
public class Lass : MonoBehaviour {

    public bool FacingRight {
        get;
        private set;
    }
    public bool OnGround {
        get;
        private set;
    }

    Animator animator;
    CircleCollider2D circleCollider;
    Vector3 startPos;
    /// <summary>
    /// The x velocity from the previous Update, compared with the current one to detect a reversal
    /// from hitting a wall.
    /// </summary>
    float xVelocityLastFrame;
    float startXScale;
    float maxSpeed = 8f;
    /// <summary>
    /// Fraction of full input used as a braking force against the motion when there is no input.
    /// </summary>
    float noInputStopProportion = 0.65f;
    float moveForce = 45f;
    float jumpImpulseForce = 8f;
    /// <summary>
    /// Input is multiplied by this in the air, halving horizontal control.
    /// </summary>
    float jumpMoveProportion = 0.5f;
    Vector3 respawnPoint;
    bool respawnDir;
    /// <summary>
    /// Number of the checkpoint last recorded. Lower numbers are ignored, except -1, which always
    /// takes effect.
    /// </summary>
    int latestCheckpoint;
    /// <summary>
    /// After take-off, the jump button can be held for up to this many seconds for extra upward
    /// force.
    /// </summary>
    float jumpDuration = 0.155f;
    float jumpHoldForce = 58f;
    float horizontalInput;
    bool jumpInput;
    bool jumpInputHeld;
    float jumpTimer;

    void Awake() {
        animator = GetComponent<Animator>();
        circleCollider = GetComponent<CircleCollider2D>();
        startPos = transform.position;
        startXScale = transform.localScale.x;
        FacingRight = true;
        // The start position acts as checkpoint 0, facing right.
        Checkpoint(startPos, true, 0);
    }
    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset() {
        transform.position = startPos;
        transform.rotation = Quaternion.identity;
        rigidbody2D.velocity = Vector2.zero;
        rigidbody2D.angularVelocity = 0f;
        // If Lass is still in the left world, her animator is flipped back. This relies on running
        // before DualWorldController.Reset sets InRightWorld.
        if (!DualWorldController.InRightWorld) {
            animator.SetTrigger("Flip");
        }
        FacingRight = true;
        Checkpoint(startPos, true, 0);
    }
    /// <summary>
    /// Kill this instance.
    /// </summary>
    public void Die() {
        Respawn();
    }
    /// <summary>
    /// Respawn this instance.
    /// </summary>
    void Respawn() {
        transform.position = respawnPoint;
        rigidbody2D.velocity = Vector2.zero;
        FacingRight = respawnDir;
    }
    /// <summary>
    /// Enter a checkpoint.
    /// </summary>
    /// <param name="checkpointPos"> The respawn position of Lass. </param>
    /// <param name="checkpointDir"> The respawn direction Lass is facing. </param>
    /// <param name="checkpointNumber"> The checkpoint number. </param>
    public void CheckpointEntered(Vector3 checkpointPos, bool checkpointDir, int checkpointNumber) {
        // Only a strictly higher number advances the checkpoint, so re-entering one or going back
        // does nothing. A value of -1 always applies and sets latestCheckpoint to -1, after which
        // any non-negative number counts as higher.
        if (checkpointNumber > latestCheckpoint || checkpointNumber == -1) {
            Checkpoint(checkpointPos, checkpointDir, checkpointNumber);
        }
    }
    /// <summary>
    /// Checkpoint the specified player position, facing, and checkpoint number.
    /// </summary>
    /// <param name="checkpointPos"> The player position </param>
    /// <param name="checkpointDir"> The direction the player is facing. </param>
    /// <param name="checkpointNumber">Number. </param>
    void Checkpoint(Vector3 checkpointPos, bool checkpointDir, int checkpointNumber) {
        respawnPoint = checkpointPos;
        respawnDir = checkpointDir;
        latestCheckpoint = checkpointNumber;
    }
    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update() {
        // Check for a turn-around as a result of hitting a wall
        if (horizontalInput == 0) {
            // With no input, a sign change in x velocity between frames is zeroed. Mathf.Sign
            // treats zero as positive, so stopping from leftward motion also counts.
            if (Mathf.Sign(xVelocityLastFrame) != Mathf.Sign(rigidbody2D.velocity.x)) {
                rigidbody2D.velocity = new Vector2(0f, rigidbody2D.velocity.y);
            }
        }
        xVelocityLastFrame = rigidbody2D.velocity.x;
        
        // Check for Lass touching the ground
        float horGroundOffset = 0.05f;
        float verGroundOffset = 0.08f;
        // The box spans from the circle's centre height down to horGroundOffset below its bottom,
        // and verGroundOffset insets it on each side; radius and centre are scaled by
        // localScale.y. With radius 0.5, scale 1, centre y 0 and Lass at the origin, the corners
        // are (-0.42,-0.55) and (0.42,0).
        Vector2 bottomLeft = (Vector2)transform.position 
            + new Vector2(0f, circleCollider.center.y * transform.localScale.y) 
            - (new Vector2(0f, circleCollider.radius + horGroundOffset) 
                + new Vector2(circleCollider.radius, 0)) * transform.localScale.y
            + new Vector2(verGroundOffset, 0f);
        Vector2 topRight = (Vector2)transform.position 
            + new Vector2(0f, circleCollider.center.y * transform.localScale.y) 
            + new Vector2(circleCollider.radius, 0f) * transform.localScale.y - new Vector2(verGroundOffset, 0f);
        // Only colliders on the Floor layer count as ground.
        OnGround = (Physics2D.OverlapArea(bottomLeft, topRight, 1 << LayerMask.NameToLayer("Floor")) != null);
        JMDebug.DrawBox(bottomLeft, topRight, Color.red);

        if (OnGround && horizontalInput != 0) {
            animator.SetTrigger("Running");
        } else if (OnGround) {
            animator.SetTrigger("Idle");
        } else if (!OnGround) {
            animator.SetTrigger("InAir");
        }

        // Mirrors the sprite through the sign of the x scale, keeping the magnitude recorded in
        // Awake.
        transform.localScale = new Vector3(FacingRight ? startXScale : -startXScale, 
            transform.localScale.y, transform.localScale.z);

        // Get input values
        horizontalInput = Input.GetAxisRaw("Horizontal");
        // A jump press is only read while grounded, and it stays latched until FixedUpdate clears
        // it. In the air after a jump, releasing the button ends the held boost.
        if (!jumpInput && OnGround) {
            jumpInput = Input.GetButtonDown("Fire1");
        } else if (jumpInput && jumpInputHeld && !OnGround) {
            jumpInputHeld = Input.GetButton("Fire1");
        }        
    }
    /// <summary>
    /// Fixed update is called once per fixed frame.
    /// </summary>
    void FixedUpdate() {
        // remove friction from ground movement
        float movement = horizontalInput * (DualWorldController.InRightWorld ? 1f : -1f);
        // With no input and speed above 0.1, movement becomes a braking push against the velocity.
        if (horizontalInput == 0) {
            if (Mathf.Abs(rigidbody2D.velocity.x) > 0.1f) {
                movement = -noInputStopProportion * Mathf.Sign(rigidbody2D.velocity.x);
            }
        }
        if (!OnGround) {
            movement *= jumpMoveProportion;
        }

        // Apply movement and cap at max speed
        if (movement * rigidbody2D.velocity.x < maxSpeed) {
            rigidbody2D.AddForce(Vector2.right * movement * moveForce);
        }
        if(Mathf.Abs(rigidbody2D.velocity.x) > maxSpeed) {
            rigidbody2D.velocity = new Vector2(Mathf.Sign(rigidbody2D.velocity.x) * maxSpeed, 
                rigidbody2D.velocity.y);
        }
        
        // Just before jumping
        if (OnGround && jumpInput) {
            // Vertical velocity is zeroed first so the impulse gives the same lift whatever the
            // prior vertical speed.
            rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 0f);
            rigidbody2D.AddForce(Vector2.up * jumpImpulseForce, ForceMode2D.Impulse);
            jumpInputHeld = true;
            jumpTimer = Time.time;
        // Hold jump to go higher than usual
        } else if (!OnGround && jumpInputHeld && Time.time - jumpTimer < jumpDuration) {
            // Extra upward force while the button is held within jumpDuration of take-off.
            rigidbody2D.AddForce(Vector2.up * jumpHoldForce);
        // Let go of jump or reach jump max -> stop jumping
        } else if (!jumpInputHeld || Time.time - jumpTimer > jumpDuration || OnGround) {
            // Clearing jumpInput lets Update accept a new press once Lass is grounded.
            jumpInput = false;
        }
        // Facing changes only when x speed is above 0.05, so a nearly stationary Lass keeps her
        // previous facing.
        FacingRight = (Mathf.Abs(rigidbody2D.velocity.x) > 0.05f) ? Mathf.Sign(rigidbody2D.velocity.x) == 1 : 
                                 FacingRight;
    }
    /// <summary>
    /// Flip to the other world.
    /// </summary>
    public void Flip() {
        animator.SetTrigger("Flip");
    }
}

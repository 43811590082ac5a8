/*
 * Makes a scene object present in the right world, the left world, or both, switching its sprite,
 * colliders, text, lift and moving platform when the world changes. Start registers the object
 * with DualWorldController, caches the optional components its serialized settings call for, and
 * applies the right-world state. DualWorldController calls Flip after toggling InRightWorld, and
 * Flip dispatches to FlipToRight or FlipToLeft. An object in neither world is hidden and has its
 * colliders disabled in both.
 */
using UnityEngine;

/// <summary>
/// A class for objects with dual world properties.
/// These objects will be flipped when lass moves between worlds.
/// </summary>
/// <remarks>
/// The sprite, collider, lift and text of the object are optional.
/// </remarks>
public class DualWorldProperties : MonoBehaviour {

    [SerializeField]
    private bool rightWorld;
    [SerializeField]
    private Sprite rightWorldSprite;
    [SerializeField]
    private Color rightTextColor = Color.white;
    [SerializeField]
    private string rightText;
    [SerializeField]
    private bool leftWorld;
    [SerializeField]
    private Sprite leftWorldSprite;
    [SerializeField]
    private Color leftTextColor = Color.black;
    [SerializeField]
    private string leftText;

    /// <summary>
    /// Cached only if a world sprite is set; without one, the renderer is left untouched.
    /// </summary>
    SpriteRenderer spriteRenderer;
    Collider2D[] colliders;
    /// <summary>
    /// Fetched only when either text is non-empty, and the flip methods use it only under the same
    /// kind of text check.
    /// </summary>
    TextMesh textMesh;
    Lift lift;
    MovingPlatformController movingPlatform;

    public void Start() {
        DualWorldController.AddToDualWorldObjectList(this);
        if (rightWorldSprite != null || leftWorldSprite != null) {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        colliders = GetComponents<Collider2D>();
        if (GetComponent<Lift>() != null) {
            lift = GetComponent<Lift>();
        }
        if (GetComponent<MovingPlatformController>() != null) {
            movingPlatform = GetComponent<MovingPlatformController>();
        }
        if (rightText != string.Empty || leftText != string.Empty) {
            textMesh = GetComponent<TextMesh>();
            textMesh.offsetZ = 1;
        }
        // The starting state assumes the right world, matching DualWorldController.Awake setting
        // InRightWorld to true.
        FlipToRight();
    }
    /// <summary>
    /// Flip the properties.
    /// </summary>
    public void Flip() {
        if (DualWorldController.InRightWorld) {
            FlipToRight();
        } else {
            FlipToLeft();
        }
    }
    /// <summary>
    /// Flip the object to the right world.
    /// </summary>
    void FlipToRight() {
        if (rightWorld) {
            if (spriteRenderer != null) {
                spriteRenderer.enabled = true;
                spriteRenderer.sprite = rightWorldSprite;
            }
            foreach (Collider2D coll in colliders) {
                coll.enabled = true;
            }
            if (rightText != string.Empty) {
                textMesh.text = rightText; 
                textMesh.color = rightTextColor;
                // Text uses the identity rotation here and 180 degrees in the left world, so it
                // faces the camera, which is also turned 180 degrees there.
                transform.rotation = Quaternion.identity;
            }
            // Reactivates the lift's platforms. Lift.Flip then picks the direction for the current
            // world.
            if (lift != null) {
                lift.gameObject.SetActive(true);
                lift.Flip();
            }
            if (movingPlatform != null) {
                movingPlatform.SetStatus(true);
                // A platform in both worlds reverses direction on each flip. One present only in
                // this world just reappears and keeps its previous motion.
                if (leftWorld) {
                    movingPlatform.Flip();
                }
            }
        } else {
            if (spriteRenderer != null) {
                spriteRenderer.enabled = false;
            }
            foreach (Collider2D coll in colliders) {
                coll.enabled = false;
            }
            if (leftText != string.Empty) {
                // Only an object with left-world text can be showing text at this point, so only
                // that text is cleared.
                textMesh.text = string.Empty;
            }
            if (lift != null) {
                lift.gameObject.SetActive(false);
            }
            if (movingPlatform != null) {
                movingPlatform.SetStatus(false);
            }
        }
    }
    /// <summary>
    /// Flip the object to the left world.
    /// </summary>
    void FlipToLeft() {
        if (leftWorld) {
            if (spriteRenderer != null) {
                spriteRenderer.enabled = true;
                spriteRenderer.sprite = leftWorldSprite;
            }
            foreach (Collider2D coll in colliders) {
                coll.enabled = true;
            }
            if (leftText != string.Empty) {
                textMesh.text = leftText; 
                textMesh.color = leftTextColor;              
                // Turned 180 degrees so the text faces the rotated camera in the left world.
                transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            } 
            if (lift != null) {
                lift.gameObject.SetActive(true);
                // Lift.Flip runs only when the lift also exists in the right world. A left-only
                // lift keeps the direction Lift.Awake set from rightWorldDir.
                if (rightWorld) {
                    lift.Flip();
                }
            }
            if (movingPlatform != null) {
                movingPlatform.SetStatus(true);
                if (rightWorld) {
                    movingPlatform.Flip();
                }
            }
        } else {
            if (spriteRenderer != null) {
                spriteRenderer.enabled = false;
            }
            foreach (Collider2D coll in colliders) {
                coll.enabled = false;
            }
            if (rightText != string.Empty) {
                textMesh.text = string.Empty;
            }
            if (lift != null) {
                lift.gameObject.SetActive(false);
            }
            if (movingPlatform != null) {
                movingPlatform.SetStatus(false);
            }
        }
    }
}

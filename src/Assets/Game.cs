/*
 * Resets the game when the Reset button is pressed. Lass resets first because her Reset checks
 * InRightWorld to undo her flip animation, and the world controller then sets InRightWorld back to
 * true.
 */
using UnityEngine;

/// <summary>
/// A class to initialise and reset game elements.
/// </summary>
public class Game : MonoBehaviour {

    [SerializeField]
    Lass lass;
    [SerializeField]
    CameraController cameraController;
    [SerializeField]
    DualWorldController dualWorldController;

    /// <summary>
    /// Once per frame.
    /// </summary>
    void Update() {
        if (Input.GetButtonDown("Reset")) {
            Reset();
        }
    }
    void Reset() {
        lass.Reset();
        dualWorldController.Reset();
        cameraController.Reset();
    }
}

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

    void Reset() {
        lass.Reset();
        dualWorldController.Reset();
        cameraController.Reset();
    }
}

/*
 * Switches the game between the right and left worlds when Fire2 is pressed, coordinating the
 * camera, music, Lass, particles and every registered DualWorldProperties object. The Flip
 * coroutine starts the camera and music transitions and waits half the flip duration. It then
 * toggles InRightWorld and updates the objects, and waits the other half before another flip is
 * allowed. The static InRightWorld and FlipDuration are read by the other classes during their own
 * transitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DualWorldController : MonoBehaviour {

    /// <summary>
    /// Each flip subtracts 0.1 while the value is above minFlipDuration (0.5). Starting from 1.3 it
    /// goes 1.2, 1.1 and so on, and stops decreasing once it is no longer above 0.5.
    /// </summary>
    public static float FlipDuration {
        get;
        private set;
    }
    public static bool InRightWorld {
        get;
        private set;
    }

    bool flipping;
    float flipDurationAtStart = 1.3f;
    float minFlipDuration = 0.5f;
    static CameraController camCon;
    /// <summary>
    /// Filled by DualWorldProperties.Start through AddToDualWorldObjectList. The list is static and
    /// is created on the first add.
    /// </summary>
    static List<DualWorldProperties> dualWorldObjects;
    static Lass lass;
    static MusicController musicController;
    static GameObject snowMachine;
    static GameObject leftWorldParticles;

    void Awake() {
        InitialiseStaticParameters();
        FlipDuration = flipDurationAtStart;
        InRightWorld = true;
        flipping = false;
        leftWorldParticles.SetActive(false);
    }
    public void Reset() {
        StopCoroutine("Flip");
        FlipDuration = flipDurationAtStart;
        // Flips back only when in the left world, because FlipAll and the music Flip change state
        // relative to the current one.
        if (!InRightWorld) {
            InRightWorld = true;
            FlipAll();
            musicController.Flip();
        }
        leftWorldParticles.SetActive(false);
        snowMachine.SetActive(true);
        flipping = false;
    }
    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update() {
        if (Input.GetButtonDown("Fire2")) {
            if (!flipping) {
                StartCoroutine("Flip");
            }
        }
    }
    /// <summary>
    /// Flip between worlds.
    /// </summary>
    IEnumerator Flip() {
        flipping = true;
        if (FlipDuration > minFlipDuration) {
            FlipDuration -= 0.1f;
        }
        camCon.Flip();
        musicController.Flip();
        // At this midpoint the camera is about halfway through its 180-degree turn, and the
        // objects swap worlds.
        yield return new WaitForSeconds(FlipDuration * 0.5f);
        InRightWorld = !InRightWorld;
        FlipAll();
        lass.Flip();
        // Snow shows only in the right world and the left-world particles only in the left.
        snowMachine.SetActive(InRightWorld);
        leftWorldParticles.SetActive(!InRightWorld);
        yield return new WaitForSeconds(FlipDuration * 0.5f);
        flipping = false;
    }
    /// <summary>
    /// Flip all dual world enabled objects.
    /// </summary>
    static void FlipAll() {
        foreach (DualWorldProperties obj in dualWorldObjects) {
            obj.Flip();
        }
    }
    /// <summary>
    /// Initialises the static parameters.
    /// </summary>
    static void InitialiseStaticParameters() {
        camCon = Camera.main.GetComponentInParent<CameraController>();
        lass = GameObject.FindWithTag("Lass").GetComponent<Lass>();
        musicController = GameObject.FindWithTag("MusicController").GetComponent<MusicController>();
        snowMachine = GameObject.FindWithTag("SnowMachine");
        leftWorldParticles = GameObject.FindWithTag("LeftWorldParticles");
    }
    /// <summary>
    /// Adds to the dual world object list.
    /// </summary>
    public static void AddToDualWorldObjectList(DualWorldProperties obj) {
        if (dualWorldObjects == null) {
            dualWorldObjects = new List<DualWorldProperties>();
        }
        dualWorldObjects.Add(obj);
    }
}

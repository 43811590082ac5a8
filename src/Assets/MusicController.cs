/*
 * Keeps both world tracks playing at all times and switches between them by crossfading volumes,
 * so the two tracks stay in step. Flip fades over DualWorldController.FlipDuration. The Mute
 * button silences both tracks or restores the one for the current world.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A class to control the music that plays in-game.
/// </summary>
public class MusicController : MonoBehaviour {

    [SerializeField]
    AudioClip rightWorldClip;
    [SerializeField]
    AudioClip leftWorldClip;

    AudioSource rightWorldSource;
    AudioSource leftWorldSource;

    /// <summary>
    /// Use this for initialisation.
    /// </summary>
    public void Awake() {
        // Needs two AudioSource components on this object: the first is used for the right world
        // and the second for the left.
        AudioSource[] sources = GetComponents<AudioSource>();
        rightWorldSource = sources[0];
        leftWorldSource = sources[1];

        rightWorldSource.clip = rightWorldClip;
        leftWorldSource.clip = leftWorldClip;
        rightWorldSource.Play();
        leftWorldSource.Play();

        rightWorldSource.volume = 1f;
        leftWorldSource.volume = 0f;
    }
    /// <summary>
    /// Once per frame.
    /// </summary>
    public void Update() {
        if (Input.GetButtonDown("Mute")) {
            MuteOrUnmute();
        }
    }
    /// <summary>
    /// Flip between the world music tracks.
    /// </summary>
    public void Flip() {
        StartCoroutine("SwapMusicTracks");
    }
    /// <summary>
    /// Swaps the between the two music tracks.
    /// </summary>
    IEnumerator SwapMusicTracks() {
        // Swaps whatever volumes the sources have now, so a fade while muted keeps both at 0.
        float rightStart = rightWorldSource.volume;
        float rightTarget = leftWorldSource.volume;
        float leftStart = rightTarget;
        float leftTarget = rightStart;
        float swapTime = 0f;
        while (swapTime < 1) {
            rightWorldSource.volume = Mathf.Lerp(rightStart, rightTarget, swapTime);
            leftWorldSource.volume = Mathf.Lerp(leftStart, leftTarget, swapTime);
            swapTime += (Time.deltaTime / DualWorldController.FlipDuration);
            yield return null;
        }
        // Sets the exact targets, because the loop stops short of 1.
        rightWorldSource.volume = rightTarget;
        leftWorldSource.volume = leftTarget;
    }
    /// <summary>
    /// Stops or starts the music, but remembers which track is playing.
    /// </summary>
    void MuteOrUnmute() {
        // Both volumes at zero is treated as muted. Unmuting restores full volume for the current
        // world's track only.
        if (rightWorldSource.volume == 0f && leftWorldSource.volume == 0f) {
            rightWorldSource.volume = DualWorldController.InRightWorld ? 1 : 0;
            leftWorldSource.volume = 1 - rightWorldSource.volume;
        } else {
            // Stopping the fade keeps it from raising the volumes again after muting.
            StopCoroutine("SwapMusicTracks");
            rightWorldSource.volume = 0f;
            leftWorldSource.volume = 0f;
        }
    }
}

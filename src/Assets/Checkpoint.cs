/*
 * Trigger that passes its own position, a facing flag and an ordering number to the Lass that
 * enters it.
 */
using UnityEngine;

/// <summary>
/// A class for checkpoints.
/// </summary>
public class Checkpoint : MonoBehaviour {

    [SerializeField]
    private bool respawnDir;
    [SerializeField]
    private int checkpointNumber;

    void OnTriggerEnter2D(Collider2D other) {
        other.GetComponent<Lass>().CheckpointEntered(transform.position, respawnDir, checkpointNumber);
    }
}

/*
 * Trigger that makes an entering Lass die, sending her back to her checkpoint.
 */
using UnityEngine;

/// <summary>
/// A class for enemy deathzones.
/// </summary>
public class DeathZone : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other) {
        other.GetComponent<Lass>().Die();
    }
}

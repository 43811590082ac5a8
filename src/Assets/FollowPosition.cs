/*
 * Each frame, places this object at the followed transform's position plus a fixed offset,
 * ignoring that object's rotation and scale.
 */
using UnityEngine;

/// <summary>
/// A class to get an object to follow a certain world position, with optional offset.
/// Used for text in-game.
/// </summary>
public class FollowPosition : MonoBehaviour {

    [SerializeField]
    Transform transformToFollow;
    [SerializeField]
    Vector3 offset;

    /// <summary>
    /// Once per frame.
    /// </summary>
    void Update() {
        transform.position = transformToFollow.position + offset;
    }
}

// A plain stand-in for Unity's engine, written from this project's callers: the camera, and components that keep their values with no renderer or audio.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// A camera; only its viewport maths is done, nothing is drawn.
/// </summary>
public class Camera : Behaviour {

    public Color backgroundColor;
    public bool orthographic;
    public float orthographicSize = 5f;

    /// <summary>
    /// The enabled camera of an active object tagged "MainCamera".
    /// </summary>
    public static Camera main => Scene.Active<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

    /// <summary>
    /// Where a point stands in an orthographic camera's view, from (0, 0) at the bottom left to (1, 1).
    /// </summary>
    public Vector3 WorldToViewportPoint(Vector3 position) {
        Vector3 p = transform.rotation.inverse * (position - transform.position);
        return new Vector3(p.x / (2f * orthographicSize * Screen.width / Screen.height) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
    }
}

/// <summary>
/// Keeps the triggers set, in order.
/// </summary>
public class Animator : Behaviour {

    public readonly List<string> triggers = new List<string>();

    public void SetTrigger(string name) {
        triggers.Add(name);
    }
}

/// <summary>
/// A blank placeholder with a name.
/// </summary>
public class Sprite : Object {
}

public class SpriteRenderer : Behaviour {

    public Sprite sprite;
}

public class TextMesh : Component {

    public string text;
    public Color color;
    public float offsetZ;
}

/// <summary>
/// A blank placeholder with a name.
/// </summary>
public class AudioClip : Object {
}

/// <summary>
/// Keeps its clip, volume and whether it plays; nothing is heard.
/// </summary>
public class AudioSource : Behaviour {

    public AudioClip clip;
    public float volume = 1f;
    public bool isPlaying { get; private set; }

    public void Play() {
        isPlaying = true;
    }
}

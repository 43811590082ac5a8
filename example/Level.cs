/*
 * Builds one playable scene from game objects and components, then drives it from typed lines and
 * reports its state as one line of text. Build must run first: it fills the public GameObject
 * fields, and State reads components back from them. Add sets component fields by name through
 * reflection, so every name string in Build must match a field of that component. Play turns words
 * into one horizontal axis value plus button names, holds them for a number of frames through
 * Scene.RunFrame, then releases them. Play is static and keeps no state of its own between lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One level of Lass, built from the project's own classes as a scene file would hold it, and played from typed keys.
/// </summary>
public class Level {

    /// <summary>
    /// Build registers this index under the name "Floor", so LayerMask.NameToLayer("Floor") gives
    /// 8, and Floor puts every floor, ledge and platform on it. A layer mask for it is 1 &lt;&lt; 8
    /// = 256, the bit Physics2D.OverlapArea tests.
    /// </summary>
    public const int FloorLayer = 8;
    /// <summary>
    /// State prints the camera's background with C, so these two values are what a right-world or
    /// left-world frame shows, e.g. (0.50, 0.80, 1.00).
    /// </summary>
    public static readonly Color RightWorldBackground = new Color(0.5f, 0.8f, 1f);
    public static readonly Color LeftWorldBackground = new Color(0.2f, 0.1f, 0.3f);

    public GameObject lass;
    public GameObject cameraObject;
    public GameObject music;
    public GameObject snowMachine;
    public GameObject leftWorldParticles;
    public GameObject rightLedge;
    public GameObject leftLedge;
    public GameObject sign;
    public GameObject platform;
    public GameObject lift;

    /// <summary>
    /// Maps typed words to the button names held through Input.Hold; "left" and "right" are handled
    /// apart, as the Horizontal axis.
    /// </summary>
    static readonly Dictionary<string, string> buttons = new Dictionary<string, string> {
        { "jump", "Fire1" }, { "flip", "Fire2" }, { "mute", "Mute" }, { "reset", "Reset" }
    };

    /// <summary>
    /// Builds the level in a new scene; its first frame has not run.
    /// </summary>
    public static Level Build() {
        Scene.New();
        // Comes before any floor is made, so the name already resolves to FloorLayer when the
        // game's scripts look it up.
        LayerMask.names[FloorLayer] = "Floor";
        Level level = new Level();
        // Both ledges share this one sprite.
        Sprite ledgeSprite = new Sprite { name = "ledge" };

        // Two floors with a pit between them, the checkpoint past the start, and the death zone low in the pit and past both ends
        Floor(Make("Floor", 1f, -0.5f), 38f, 1f);
        // The floor at x 1, 38 wide, spans -18 to 20, and this one at 42, 36 wide, spans 24 to 60,
        // which leaves a pit from 20 to 24. The death zone at 20, 100 wide, spans -30 to 70 at y
        // -9 to -7, so it lies under the pit and past both outer ends.
        Floor(Make("Floor past the pit", 42f, -0.5f), 36f, 1f);
        GameObject checkpoint = Make("Checkpoint", 12f, 0.5f);
        Box(checkpoint, 1f, 2f, true);
        // Each name must be a field of Checkpoint, or GetField gives null and SetValue throws.
        Add<Checkpoint>(checkpoint, "respawnDir", true, "checkpointNumber", 1);
        GameObject deathZone = Make("DeathZone", 20f, -8f);
        Box(deathZone, 100f, 2f, true);
        Add<DeathZone>(deathZone);

        level.lass = Make("Lass", 0f, 0.5f, "Lass");
        Add<Rigidbody2D>(level.lass, "gravityScale", 3f);
        Add<CircleCollider2D>(level.lass);
        Add<Animator>(level.lass);
        // This component is kept for the Game wiring at the end of Build.
        Lass lass = Add<Lass>(level.lass);

        // The "MainCamera" tag lets Camera.main find this camera.
        level.cameraObject = Make("Camera", 0f, 2f, "MainCamera");
        Add<Camera>(level.cameraObject, "orthographic", true, "orthographicSize", 5f);
        CameraController cameraController = Add<CameraController>(level.cameraObject, "lassTransform", level.lass.transform,
            "rightWorldBackground", RightWorldBackground, "leftWorldBackground", LeftWorldBackground);
        DualWorldController dualWorldController = Add<DualWorldController>(Make("DualWorldController", 0f, 0f));

        level.music = Make("Music", 0f, 0f, "MusicController");
        // State prints the volumes of the first two AudioSources on this object, so both are
        // needed; with only one, tracks[1] would throw.
        Add<AudioSource>(level.music);
        Add<AudioSource>(level.music);
        Add<MusicController>(level.music, "rightWorldClip", new AudioClip { name = "right world" },
            "leftWorldClip", new AudioClip { name = "left world" });
        // These two objects have only a tag and no components; State reports whether each is
        // active in the hierarchy.
        level.snowMachine = Make("SnowMachine", 0f, 0f, "SnowMachine");
        level.leftWorldParticles = Make("LeftWorldParticles", 0f, 0f, "LeftWorldParticles");

        // The dual-world objects
        level.rightLedge = Ledge("Right-world ledge", 5f, "right", ledgeSprite);
        level.leftLedge = Ledge("Left-world ledge", -5f, "left", ledgeSprite);
        level.sign = Make("Sign", 0f, 2.5f);
        Add<TextMesh>(level.sign);
        Add<DualWorldProperties>(level.sign, "rightWorld", true, "leftWorld", true,
            "rightText", "Fire2 flips the world", "leftText", "Welcome to the left world");
        Add<FollowPosition>(level.sign, "transformToFollow", level.lass.transform, "offset", new Vector3(0f, 2f, 0f));

        level.platform = Platform("Moving platform", 30f, 3f);
        Add<SpriteRenderer>(level.platform);
        Add<DualWorldProperties>(level.platform, "rightWorld", true, "leftWorld", true);
        // The start marker sits at the platform's own position (30, 3), and the end marker 6 units
        // to the right.
        Add<MovingPlatformController>(level.platform, "start", Make("Platform start", 30f, 3f).transform,
            "end", Make("Platform end", 36f, 3f).transform);

        level.lift = Make("Lift", 45f, 0f);
        for (int i = 0; i < 3; i++) {
            // The three platforms at y 0, 3 and 6 become the lift's children 0 to 2; State reads
            // exactly these three children.
            Platform("Lift platform " + i, 45f, 3f * i).transform.parent = level.lift.transform;
        }
        // The 3-unit step matches the spacing of the children made above.
        Add<Lift>(level.lift, "distanceBetweenPlatforms", new Vector3(0f, 3f, 0f));
        Add<DualWorldProperties>(level.lift, "rightWorld", true, "leftWorld", true);

        Add<Game>(Make("Game", 0f, 0f), "lass", lass, "cameraController", cameraController, "dualWorldController", dualWorldController);
        return level;
    }
    public static GameObject Make(string name, float x, float y, string tag = "Untagged") {
        // The tag defaults to "Untagged" when none is given.
        GameObject obj = new GameObject(name) { tag = tag };
        obj.transform.position = new Vector3(x, y);
        return obj;
    }
    /// <summary>
    /// Adds a component and sets its fields, by name, as Unity's serializer does.
    /// </summary>
    public static T Add<T>(GameObject obj, params object[] fields) where T : Component, new() {
        T component = obj.AddComponent<T>();
        // Arguments come in name/value pairs, e.g. "size", a Vector2, "isTrigger", true; an odd
        // count makes fields[i + 1] throw on the last name.
        for (int i = 0; i < fields.Length; i += 2) {
            // The lookup is made on T, so it finds T's own fields, public or private, and public
            // fields it inherits, such as isTrigger on Collider2D for a BoxCollider2D.
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(component, fields[i + 1]);
        }
        return component;
    }
    static void Box(GameObject obj, float width, float height, bool trigger) {
        Add<BoxCollider2D>(obj, "size", new Vector2(width, height), "isTrigger", trigger);
    }
    static GameObject Floor(GameObject obj, float width, float height) {
        obj.layer = FloorLayer;
        Box(obj, width, height, false);
        return obj;
    }
    static GameObject Ledge(string name, float x, string world, Sprite sprite) {
        // Each ledge is a 3 by 0.5 floor at y 2.5 that also carries a sprite renderer.
        GameObject ledge = Floor(Make(name, x, 2.5f), 3f, 0.5f);
        Add<SpriteRenderer>(ledge);
        Add<DualWorldProperties>(ledge, world + "World", true, world + "WorldSprite", sprite);
        return ledge;
    }
    static GameObject Platform(string name, float x, float y) {
        GameObject platform = Floor(Make(name, x, y), 2f, 0.5f);
        // A kinematic body gets no gravity and is skipped when bodies land on floors in
        // Physics2D.Step.
        Add<Rigidbody2D>(platform, "isKinematic", true);
        return platform;
    }

    /// <summary>
    /// Plays one typed line: the keys held and, last, for how many frames (1 if no number).
    /// The keys go down in the line's first frame and up after its last.
    /// </summary>
    /// <returns> An error line naming a word that is not a key, else null. </returns>
    public static string Play(string line) {
        // "right jump 10" gives the words right and jump, 10 frames, Horizontal 1 and Fire1 held.
        // An empty line gives no words and one frame with nothing held, which is how Program runs
        // the first frame.
        List<string> words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        int frames = 1;
        // Only the last word can be the count; a number anywhere else is reported as an unknown
        // key. A count of 0 or less runs no frame, though the keys are still set and then
        // released.
        if (words.Count > 0 && int.TryParse(words[^1], out int count)) {
            frames = count;
            words.RemoveAt(words.Count - 1);
        }
        float horizontal = 0f;
        List<string> held = new List<string>();
        foreach (string word in words) {
            if (word == "left" || word == "right") {
                // The directions add up, so "left right" gives 0 and "right right" gives 2.
                horizontal += word == "right" ? 1f : -1f;
            } else if (buttons.ContainsKey(word)) {
                held.Add(buttons[word]);
            } else {
                // An unknown word returns here, before any key is set or any frame runs.
                return "error: '" + word + "' is not a key (left, right, jump, flip, mute, reset, or a number of frames)";
            }
        }
        Input.Hold(new Dictionary<string, float> { { "Horizontal", horizontal } }, held.ToArray());
        for (int i = 0; i < frames; i++) {
            Scene.RunFrame();
        }
        // The keys are released after the last frame, so the next line starts with none held.
        Input.Hold(new Dictionary<string, float>());
        return null;
    }

    /// <summary>
    /// One line of the game's state.
    /// </summary>
    public string State() {
        Lass lassScript = lass.GetComponent<Lass>();
        Rigidbody2D body = lass.GetComponent<Rigidbody2D>();
        // The tracks are read from the MusicController's own object, so they are the two sources
        // added to music in Build.
        AudioSource[] tracks = music.GetComponent<MusicController>().GetComponents<AudioSource>();
        Transform cam = cameraObject.transform;
        // The parts are joined with " | "; the Animator part is empty while no trigger has been
        // set.
        return string.Join(" | ",
            $"t {Time.time:F2}",
            $"world {(DualWorldController.InRightWorld ? "right" : "left")} flip {DualWorldController.FlipDuration:F1}s",
            $"lass {V(lass.transform.position)} v {V(body.velocity)} {(lassScript.OnGround ? "ground" : "air")}"
                + $" facing {(lassScript.FacingRight ? "right" : "left")} {lass.GetComponent<Animator>().triggers.LastOrDefault()}",
            $"camera {V(cam.position)} y {cam.rotation.eulerAngles.y:F0} bg {C(cameraObject.GetComponent<Camera>().backgroundColor)}",
            $"music {tracks[0].volume:F2} {tracks[1].volume:F2}",
            $"snow {OnOff(snowMachine.activeInHierarchy)} left particles {OnOff(leftWorldParticles.activeInHierarchy)}",
            DualWorldState(rightLedge), DualWorldState(leftLedge), DualWorldState(sign),
            DualWorldState(platform) + " at " + V(platform.transform.position),
            "lift " + string.Join(" ", Enumerable.Range(0, 3).Select(i => V(lift.transform.GetChild(i).position))));
    }
    /// <summary>
    /// Each part is added only when its component exists: the ledges and the platform show their
    /// sprite and collider, and the sign shows its text.
    /// </summary>
    static string DualWorldState(GameObject obj) {
        string state = obj.name;
        if (obj.GetComponent<SpriteRenderer>() != null) {
            state += " sprite " + OnOff(obj.GetComponent<SpriteRenderer>().enabled);
        }
        if (obj.GetComponent<Collider2D>() != null) {
            state += " collider " + OnOff(obj.GetComponent<Collider2D>().enabled);
        }
        if (obj.GetComponent<TextMesh>() != null) {
            state += " \"" + obj.GetComponent<TextMesh>().text + "\"";
        }
        return state;
    }
    static string OnOff(bool on) => on ? "on" : "off";
    /// <summary>
    /// The z value is dropped, and x and y are given with two decimals.
    /// </summary>
    static string V(Vector3 v) => $"({v.x:F2}, {v.y:F2})";
    static string C(Color c) => $"({c.r:F2}, {c.g:F2}, {c.b:F2})";
}

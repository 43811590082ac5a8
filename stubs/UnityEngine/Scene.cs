// A plain stand-in for Unity's engine, written from this project's callers: the scene and its player loop, coroutines, time, input and debug lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// The one scene, and Unity's player loop that runs it a frame at a time.
/// </summary>
public static class Scene {

    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static int frameCount;
    static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();

    /// <summary>
    /// Starts a new empty scene at time 0, with no key held.
    /// </summary>
    public static void New() {
        objects.Clear();
        awoken.Clear();
        coroutines.Clear();
        frameCount = 0;
        Input.Hold(new Dictionary<string, float>());
    }
    /// <summary>
    /// Runs one frame: Awake and Start, FixedUpdate, the physics step, Update, then the coroutines.
    /// </summary>
    public static void RunFrame() {
        Debug.lines.Clear();
        List<MonoBehaviour> woken = new List<MonoBehaviour>();
        for (List<MonoBehaviour> fresh; (fresh = Active<MonoBehaviour>().Where(awoken.Add).ToList()).Count > 0;) {
            woken.AddRange(fresh);
            fresh.ForEach(behaviour => behaviour.Send("Awake"));
        }
        // Start reaches disabled behaviours too, where Unity calls it only once the behaviour is
        // enabled.
        woken.ForEach(behaviour => behaviour.Send("Start"));
        // FixedUpdate runs exactly once a frame here, where Unity runs it zero or more times a
        // frame to keep a fixed timestep.
        SendAll("FixedUpdate");
        Physics2D.Step();
        SendAll("Update");
        foreach (Coroutine coroutine in coroutines.ToList()) {
            // Coroutines go on after their owner's object is deactivated; Unity stops them then.
            if (coroutine.ready() && !Next(coroutine)) {
                coroutines.Remove(coroutine);
            }
        }
        Input.down.Clear();
        frameCount++;
    }
    internal static IEnumerable<T> Active<T>() {
        return objects.Where(obj => obj.activeInHierarchy).SelectMany(obj => obj.components.OfType<T>()).ToList();
    }
    static void SendAll(string message) {
        foreach (MonoBehaviour behaviour in Active<MonoBehaviour>()) {
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                behaviour.Send(message);
            }
        }
    }
    internal static void Send(GameObject obj, string message, object arg) {
        foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList()) {
            behaviour.Send(message, arg);
        }
    }
    internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner, string name) {
        Coroutine coroutine = new Coroutine { routine = routine, owner = owner, name = name };
        if (Next(coroutine)) {
            coroutines.Add(coroutine);
        }
        return coroutine;
    }
    internal static void StopCoroutines(MonoBehaviour owner, string name) {
        coroutines.RemoveAll(coroutine => coroutine.owner == owner && coroutine.name == name);
    }
    /// <summary>
    /// Runs the coroutine to its next yield and says when it goes on; false when it has ended.
    /// </summary>
    static bool Next(Coroutine coroutine) {
        if (!coroutine.routine.MoveNext()) {
            return false;
        }
        int frame = frameCount;
        float time = Time.time;
        coroutine.ready = coroutine.routine.Current switch {
            WaitForSeconds wait => () => Time.time >= time + wait.seconds,
            WaitForEndOfFrame => () => true,
            _ => () => frameCount > frame
        };
        return true;
    }
}

/// <summary>
/// A running coroutine.
/// </summary>
public class Coroutine {

    internal IEnumerator routine;
    internal Func<bool> ready;
    internal MonoBehaviour owner;
    internal string name;
}

public class WaitForSeconds {

    internal readonly float seconds;

    public WaitForSeconds(float seconds) {
        this.seconds = seconds;
    }
}

public class WaitForEndOfFrame {
}

/// <summary>
/// A fixed frame of 0.02 s.
/// </summary>
public static class Time {

    public static float deltaTime => 0.02f;
    public static float time => Scene.frameCount * deltaTime;
}

/// <summary>
/// What the keyboard holds.
/// </summary>
public static class Input {

    static Dictionary<string, float> axes;
    static HashSet<string> held;
    internal static HashSet<string> down;

    /// <summary>
    /// Holds the buttons, and the axes at their values, for the coming frames; the buttons go down in the first of them.
    /// </summary>
    public static void Hold(Dictionary<string, float> axes, params string[] buttons) {
        Input.axes = axes;
        held = new HashSet<string>(buttons);
        down = new HashSet<string>(buttons);
    }
    /// <summary>
    /// An axis or button that is not set up reads as 0 or false here; Unity throws.
    /// </summary>
    public static float GetAxisRaw(string axisName) => Math.Sign(axes.GetValueOrDefault(axisName));
    public static bool GetButton(string buttonName) => held.Contains(buttonName);
    public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
}

/// <summary>
/// Debug lines are kept for the current frame, as there is no scene view to draw them in; errors go to standard error.
/// </summary>
public static class Debug {

    public static readonly List<(Vector3 start, Vector3 end, Color color)> lines = new List<(Vector3, Vector3, Color)>();

    public static void DrawLine(Vector3 start, Vector3 end, Color color) {
        lines.Add((start, end, color));
    }
    public static void DrawRay(Vector3 start, Vector3 dir) {
        DrawLine(start, start + dir, Color.white);
    }
    public static void LogError(object message, Object context) {
        // The context is ignored; Unity uses it to highlight the object in the Editor console.
        Console.Error.WriteLine(message);
    }
}

/// <summary>
/// A fixed window of 1024 × 768.
/// </summary>
public static class Screen {

    public static int width => 1024;
    public static int height => 768;
}

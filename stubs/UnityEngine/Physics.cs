// A plain stand-in for Unity's engine, written from this project's callers: bodies, colliders, layers and a plain physics step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode2D {
    Force,
    Impulse
}

/// <summary>
/// A body of mass 1 that gravity pulls and forces push.
/// </summary>
public class Rigidbody2D : Component {

    const float mass = 1f;
    public Vector2 velocity;
    public float angularVelocity;
    public bool isKinematic;
    public float gravityScale = 1f;
    Vector2 force;

    /// <summary>
    /// A force goes into the velocity in the next step; an impulse at once.
    /// </summary>
    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
        if (mode == ForceMode2D.Impulse) {
            velocity += force / mass;
        } else {
            this.force += force;
        }
    }
    internal void Step() {
        velocity += force / mass * Time.deltaTime;
        force = Vector2.zero;
        if (!isKinematic) {
            velocity.y -= 9.81f * gravityScale * Time.deltaTime;
        }
        transform.position += (Vector3)(velocity * Time.deltaTime);
    }
}

/// <summary>
/// A collider; its bounds are an axis-aligned box.
/// </summary>
public abstract class Collider2D : Behaviour {

    public bool isTrigger;
    public Vector2 center;

    internal abstract (Vector2 min, Vector2 max) Bounds { get; }

    /// <summary>
    /// The box of these half sizes about the centre, scaled by the transform.
    /// </summary>
    internal (Vector2 min, Vector2 max) Box(Vector2 halfSize) {
        Vector3 scale = transform.localScale;
        Vector2 middle = (Vector2)transform.position + new Vector2(center.x * scale.x, center.y * scale.y);
        return (middle - halfSize, middle + halfSize);
    }
}

public class CircleCollider2D : Collider2D {

    public float radius = 0.5f;

    internal override (Vector2 min, Vector2 max) Bounds {
        get {
            float r = radius * Math.Max(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y));
            return Box(new Vector2(r, r));
        }
    }
}

public class BoxCollider2D : Collider2D {

    public Vector2 size = new Vector2(1f, 1f);

    internal override (Vector2 min, Vector2 max) Bounds =>
        Box(new Vector2(size.x * Math.Abs(transform.localScale.x), size.y * Math.Abs(transform.localScale.y)) / 2f);
}

/// <summary>
/// The layer names of the project's settings.
/// </summary>
public static class LayerMask {

    public static readonly string[] names = new string[32];

    static LayerMask() {
        names[0] = "Default";
    }
    public static int NameToLayer(string layerName) {
        return Array.IndexOf(names, layerName);
    }
}

/// <summary>
/// Plain physics: bodies fall and move, land on the tops of colliders, and enter triggers; nothing else collides.
/// </summary>
public static class Physics2D {

    /// <summary>
    /// An enabled collider of an active object, on a layer in the mask, that overlaps the rectangle; else null.
    /// </summary>
    public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask) {
        Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
        Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
        return Colliders().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && Overlap(c.Bounds, (min, max)));
    }
    static List<Collider2D> Colliders() {
        return Scene.Active<Collider2D>().Where(c => c.enabled).ToList();
    }
    static bool Overlap((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b) {
        return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
    }
    /// <summary>
    /// Moves every body, sets a falling one on the top it passes, and sends OnTriggerEnter2D.
    /// </summary>
    internal static void Step() {
        List<Collider2D> colliders = Colliders();
        Dictionary<Collider2D, (Vector2 min, Vector2 max)> before = colliders.ToDictionary(c => c, c => c.Bounds);
        List<Rigidbody2D> bodies = Scene.Active<Rigidbody2D>().ToList();
        foreach (Rigidbody2D body in bodies) {
            body.Step();
        }
        foreach (Rigidbody2D body in bodies) {
            Collider2D own = body.collider2D;
            if (own == null || !before.TryGetValue(own, out (Vector2 min, Vector2 max) was)) {
                continue;
            }
            (Vector2 min, Vector2 max) now = own.Bounds;
            if (!body.isKinematic && body.velocity.y < 0f) {
                Collider2D floor = colliders.Where(c => c.gameObject != body.gameObject && !c.isTrigger
                        && was.min.y >= before[c].max.y - 0.001f && now.min.y < c.Bounds.max.y
                        && now.min.x < c.Bounds.max.x && c.Bounds.min.x < now.max.x)
                    .OrderByDescending(c => c.Bounds.max.y).FirstOrDefault();
                if (floor != null) {
                    body.transform.position += new Vector3(0f, floor.Bounds.max.y - now.min.y);
                    body.velocity.y = 0f;
                }
            }
            foreach (Collider2D trigger in colliders.Where(c => c.isTrigger && c != own)) {
                if (Overlap(own.Bounds, trigger.Bounds) && !Overlap(was, before[trigger])) {
                    Scene.Send(trigger.gameObject, "OnTriggerEnter2D", own);
                    Scene.Send(body.gameObject, "OnTriggerEnter2D", trigger);
                }
            }
        }
    }
}

// A plain stand-in for Unity's engine, written from this project's callers: vectors, rotations, colours and Mathf.
using System;

namespace UnityEngine;

/// <summary>
/// A 2D vector.
/// </summary>
public struct Vector2 {

    public float x;
    public float y;

    public Vector2(float x, float y) {
        this.x = x;
        this.y = y;
    }
    public static Vector2 zero => new Vector2(0f, 0f);
    public static Vector2 right => new Vector2(1f, 0f);
    public static Vector2 up => new Vector2(0f, 1f);
    public float sqrMagnitude => x * x + y * y;
    public float magnitude => (float)Math.Sqrt(sqrMagnitude);
    /// <summary>
    /// Only an exactly zero vector gives zero in this stub; Unity also gives zero for vectors
    /// shorter than 1e-5, which this one still divides.
    /// </summary>
    public Vector2 normalized => magnitude > 0f ? this / magnitude : zero;

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => a * d;
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    /// <summary>
    /// The unsigned angle in degrees between two vectors, from 0 to 180.
    /// </summary>
    public static float Angle(Vector2 from, Vector2 to) {
        // A zero vector makes this a division by zero, and the NaN passes through Clamp and Acos,
        // so this stub returns NaN where Unity returns 0.
        float cos = (from.x * to.x + from.y * to.y) / (from.magnitude * to.magnitude);
        return (float)Math.Acos(Mathf.Clamp(cos, -1f, 1f)) * Mathf.Rad2Deg;
    }
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
        return new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
    }
}

/// <summary>
/// A 3D vector.
/// </summary>
public struct Vector3 {

    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }
    public Vector3(float x, float y) : this(x, y, 0f) {
    }
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    /// <summary>
    /// As in Vector2, only an exactly zero vector gives zero here, unlike Unity, which also gives
    /// zero below a magnitude of 1e-5.
    /// </summary>
    public Vector3 normalized => magnitude > 0f ? this / magnitude : new Vector3();

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public static Vector3 Cross(Vector3 a, Vector3 b) {
        return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }
}

/// <summary>
/// A rotation, with System.Numerics doing the work.
/// </summary>
public struct Quaternion {

    internal System.Numerics.Quaternion value;

    Quaternion(System.Numerics.Quaternion value) {
        this.value = value;
    }
    public static Quaternion identity => new Quaternion(System.Numerics.Quaternion.Identity);
    internal Quaternion inverse => new Quaternion(System.Numerics.Quaternion.Inverse(value));
    /// <summary>
    /// The angles in degrees, each in [0, 360).
    /// </summary>
    public Vector3 eulerAngles {
        get {
            System.Numerics.Quaternion q = value;
            double x = Math.Asin(Math.Clamp(-2.0 * (q.Y * q.Z - q.W * q.X), -1.0, 1.0));
            double y = Math.Atan2(2.0 * (q.X * q.Z + q.W * q.Y), 1.0 - 2.0 * (q.X * q.X + q.Y * q.Y));
            double z = Math.Atan2(2.0 * (q.X * q.Y + q.W * q.Z), 1.0 - 2.0 * (q.X * q.X + q.Z * q.Z));
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }
    }
    static float Degrees(double radians) {
        return ((float)(radians * Mathf.Rad2Deg) % 360f + 360f) % 360f;
    }
    /// <summary>
    /// A rotation of z degrees about z, then x about x, then y about y.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) {
        const float radians = (float)(Math.PI / 180.0);
        return new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians));
    }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
        return new Quaternion(System.Numerics.Quaternion.Lerp(a.value, b.value, Mathf.Clamp(t, 0f, 1f)));
    }
    public static Vector3 operator *(Quaternion rotation, Vector3 point) {
        System.Numerics.Vector3 p = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(point.x, point.y, point.z), rotation.value);
        return new Vector3(p.X, p.Y, p.Z);
    }
}

/// <summary>
/// Unity's float maths.
/// </summary>
public static class Mathf {

    public const float Infinity = float.PositiveInfinity;
    public const float Rad2Deg = (float)(180.0 / Math.PI);

    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Abs(float f) => Math.Abs(f);
    /// <summary>
    /// 1 for 0 and above, as Unity's.
    /// </summary>
    public static float Sign(float f) => f >= 0f ? 1f : -1f;
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
}

/// <summary>
/// An RGBA colour.
/// </summary>
public struct Color {

    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a = 1f) {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
    public static Color white => new Color(1f, 1f, 1f);
    public static Color black => new Color(0f, 0f, 0f);
    public static Color green => new Color(0f, 1f, 0f);
    public static Color red => new Color(1f, 0f, 0f);

    public static Color Lerp(Color a, Color b, float t) {
        return new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
    }
}

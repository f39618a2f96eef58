// Stand-in for the Unity engine's value types (namespace UnityEngine): Vector2, Vector3,
// Quaternion and Color, with only the members that src/, the other stand-ins and the start use.
using System;

namespace UnityEngine {

public struct Vector2 {
    public float x;
    public float y;

    public Vector2(float x, float y) {
        this.x = x;
        this.y = y;
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) {
        return new Vector2(a.x + b.x, a.y + b.y);
    }

    public static Vector2 operator *(Vector2 a, float d) {
        return new Vector2(a.x * d, a.y * d);
    }

    public static implicit operator Vector3(Vector2 v) {
        return new Vector3(v.x, v.y, 0);
    }

    public static implicit operator Vector2(Vector3 v) {
        return new Vector2(v.x, v.y);
    }
}

public struct Vector3 {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y) : this(x, y, 0) {
    }

    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero { get { return new Vector3(); } }

    public void Set(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) {
        return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b) {
        return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Vector3 operator *(Vector3 a, float d) {
        return new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>
    /// t is clamped to 0..1.
    /// </summary>
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
        return a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static float Distance(Vector3 a, Vector3 b) {
        Vector3 d = a - b;
        return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }
}

public struct Quaternion {
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion(float x, float y, float z, float w) {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion Euler(Vector3 euler) {
        return Euler(euler.x, euler.y, euler.z);
    }

    /// <summary>
    /// Degrees, turned about z first, then x, then y.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) {
        double half = Math.PI / 360;
        float cx = (float)Math.Cos(x * half), sx = (float)Math.Sin(x * half);
        float cy = (float)Math.Cos(y * half), sy = (float)Math.Sin(y * half);
        float cz = (float)Math.Cos(z * half), sz = (float)Math.Sin(z * half);
        return new Quaternion(cz * cy * sx + cx * sy * sz, cz * cx * sy - cy * sx * sz,
                              cx * cy * sz - cz * sx * sy, cx * cy * cz + sx * sy * sz);
    }

    /// <summary>
    /// t is clamped to 0..1; the result is normalized and takes the shorter way round.
    /// </summary>
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
        t = Math.Clamp(t, 0, 1);
        float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
        Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t,
                                      a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
        float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
    }
}

public struct Color {
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a) {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
}

}

// Part of the plain stand-in of the Unity engine: the value types and maths.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static readonly Vector2 zero = new(0, 0), one = new(1, 1), up = new(0, 1), right = new(1, 0);
    public float sqrMagnitude => x * x + y * y;
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => new(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
    public static readonly Vector3 zero = new(0, 0, 0), one = new(1, 1, 1), up = new(0, 1, 0), down = new(0, -1, 0),
        forward = new(0, 0, 1), back = new(0, 0, -1), right = new(1, 0, 0), left = new(-1, 0, 0);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 MoveTowards(Vector3 c, Vector3 t, float maxDelta) { Vector3 d = t - c; float m = d.magnitude; return m <= maxDelta || m == 0f ? t : c + d / m * maxDelta; }
    public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static readonly Quaternion identity = new(0, 0, 0, 1);
    static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    static Quaternion Norm(Quaternion q) { float m = MathF.Sqrt(Dot(q, q)); return m < 1e-12f ? identity : new(q.x / m, q.y / m, q.z / m, q.w / m); }
    static Quaternion Axis(float deg, float ax, float ay, float az) { float h = deg * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(h); return new(ax * s, ay * s, az * s, MathF.Cos(h)); }
    // Unity's order: Z first, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
    public Vector3 eulerAngles
    {
        get { Vector3 e = FromAxes(this * Vector3.right, this * Vector3.up, this * Vector3.forward); return new(Wrap(e.x), Wrap(e.y), Wrap(e.z)); }
        set { this = Euler(value); }
    }
    // Euler angles (degrees) of the rotation Ry*Rx*Rz whose matrix has the columns r, u, f.
    static Vector3 FromAxes(Vector3 r, Vector3 u, Vector3 f)
    {
        float c = MathF.Sqrt(f.x * f.x + f.z * f.z), k = Mathf.Rad2Deg, ex = MathF.Atan2(-f.y, c) * k;
        return c > 1e-4f ? new(ex, MathF.Atan2(f.x, f.z) * k, MathF.Atan2(r.y, u.y) * k) : new(ex, MathF.Atan2(-r.z, r.x) * k, 0f);   // gimbal lock: z = 0
    }
    static float Wrap(float d) { d %= 360f; if (d < 0f) d += 360f; if (d >= 360f) d -= 360f; return d + 0f; }
    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        Vector3 f = forward.normalized, r = Vector3.Cross(upwards, f);
        if (f == Vector3.zero) return identity;
        if (r.sqrMagnitude < 1e-10f) r = Vector3.Cross(MathF.Abs(f.y) > 0.5f ? new(0, 0, -MathF.Sign(f.y)) : Vector3.up, f);
        r = r.normalized;
        return Euler(FromAxes(r, Vector3.Cross(f, r), f));
    }
    public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return n < 1e-12f ? identity : new(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Mathf.Clamp01(t); float s = Dot(a, b) < 0f ? -t : t, o = 1f - t;
        return Norm(new(a.x * o + b.x * s, a.y * o + b.y * s, a.z * o + b.z * s, a.w * o + b.w * s));
    }
    public static Quaternion operator *(Quaternion l, Quaternion r) => new(l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y, l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
        l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x, l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);
    public static Vector3 operator *(Quaternion q, Vector3 v) { Vector3 u = new(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2f; return v + t * q.w + Vector3.Cross(u, t); }
    public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    public override string ToString() => FormattableString.Invariant($"({x:F5}, {y:F5}, {z:F5}, {w:F5})");
}

public struct Matrix4x4
{
    public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
    public static readonly Matrix4x4 zero = new(), identity = new() { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
    float[] A() => new[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };
    static Matrix4x4 F(float[] a) => new() { m00 = a[0], m01 = a[1], m02 = a[2], m03 = a[3], m10 = a[4], m11 = a[5], m12 = a[6], m13 = a[7],
        m20 = a[8], m21 = a[9], m22 = a[10], m23 = a[11], m30 = a[12], m31 = a[13], m32 = a[14], m33 = a[15] };
    public static Matrix4x4 TRS(Vector3 p, Quaternion q, Vector3 s)
    {
        Vector3 a = q * new Vector3(s.x, 0, 0), b = q * new Vector3(0, s.y, 0), c = q * new Vector3(0, 0, s.z);
        return new() { m00 = a.x, m10 = a.y, m20 = a.z, m01 = b.x, m11 = b.y, m21 = b.z, m02 = c.x, m12 = c.y, m22 = c.z, m03 = p.x, m13 = p.y, m23 = p.z, m33 = 1 };
    }
    public static Matrix4x4 operator *(Matrix4x4 l, Matrix4x4 r)
    {
        float[] a = l.A(), b = r.A(), c = new float[16];
        for (int i = 0; i < 16; i++) for (int k = 0; k < 4; k++) c[i] += a[i & ~3 | k] * b[k * 4 + (i & 3)];
        return F(c);
    }
    public Vector3 MultiplyPoint3x4(Vector3 v) => MultiplyVector(v) + new Vector3(m03, m13, m23);
    public Vector3 MultiplyVector(Vector3 v) => new(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
    public Matrix4x4 inverse   // Gauss-Jordan elimination with partial pivoting; singular gives zero, as in Unity
    {
        get
        {
            float[] a = A(), o = new float[16]; var m = new double[4, 8];
            for (int i = 0; i < 16; i++) { m[i >> 2, i & 3] = a[i]; m[i >> 2, (i & 3) + 4] = (i >> 2) == (i & 3) ? 1 : 0; }
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(m[r, c]) > Math.Abs(m[p, c])) p = r;
                if (Math.Abs(m[p, c]) < 1e-15) return zero;
                for (int j = 0; j < 8; j++) (m[c, j], m[p, j]) = (m[p, j], m[c, j]);
                for (int j = 7; j >= c; j--) m[c, j] /= m[c, c];
                for (int r = 0; r < 4; r++) if (r != c) for (int j = 7; j >= c; j--) m[r, j] -= m[r, c] * m[c, j];
            }
            for (int i = 0; i < 16; i++) o[i] = (float)m[i >> 2, (i & 3) + 4];
            return F(o);
        }
    }
}

public static class Mathf
{
    public const float PI = MathF.PI, Infinity = float.PositiveInfinity, NegativeInfinity = float.NegativeInfinity, Epsilon = float.Epsilon, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
    public static float Sin(float f) => MathF.Sin(f);
    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int v) => Math.Abs(v);
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0f;
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Log10(float f) => MathF.Log10(f);
    public static float Log(float f) => MathF.Log(f);
    public static float Sign(float f) => f >= 0f ? 1f : -1f;
    public static float MoveTowards(float c, float t, float maxDelta) => Abs(t - c) <= maxDelta ? t : c + Sign(t - c) * maxDelta;
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    public static readonly Color red = new(1, 0, 0), green = new(0, 1, 0), blue = new(0, 0, 1), white = new(1, 1, 1), black = new(0, 0, 0),
        gray = new(0.5f, 0.5f, 0.5f), grey = gray, yellow = new(1f, 0.92f, 0.016f), clear = new(0, 0, 0, 0), cyan = new(0, 1, 1), magenta = new(1, 0, 1);
    public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
    public static bool operator !=(Color x, Color y) => !(x == y);
    public static Color operator *(Color c, float d) => new(c.r * d, c.g * d, c.b * d, c.a * d);
    public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return new(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t); }
    public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
}

public struct Keyframe
{
    public float time, value, inTangent, outTangent;
    public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
    public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
}

public class AnimationCurve
{
    Keyframe[] k;
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    public Keyframe[] keys { get => (Keyframe[])k.Clone(); set { k = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(k, (p, q) => p.time.CompareTo(q.time)); } }
    public int length => k.Length;
    public float Evaluate(float t)
    {
        if (k.Length == 0) return 0f;
        if (t <= k[0].time) return k[0].value;
        if (t >= k[^1].time) return k[^1].value;
        int i = 1; while (k[i].time < t) i++;
        Keyframe a = k[i - 1], b = k[i];
        float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
        if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;   // stepped
        return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (3 * s2 - 2 * s3) * b.value + (s3 - s2) * b.inTangent * dt;
    }
    public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
    {
        float m = t1 == t0 ? 0f : (v1 - v0) / (t1 - t0);
        return new(new Keyframe(t0, v0, 0f, m), new Keyframe(t1, v1, m, 0f));
    }
    public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new(new Keyframe(t0, v0), new Keyframe(t1, v1));
}

public static class Random
{
    static System.Random rng = new();
    public static void InitState(int seed) { rng = new System.Random(seed); }
    public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    public static float value => (float)rng.NextDouble();
    public static Quaternion rotation   // Shoemake's uniform random unit quaternion
    {
        get { float u = value, a = MathF.Sqrt(1 - u), b = MathF.Sqrt(u), p = value * 2 * MathF.PI, q = value * 2 * MathF.PI; return new(a * MathF.Sin(p), a * MathF.Cos(p), b * MathF.Sin(q), b * MathF.Cos(q)); }
    }
}

public struct Bounds
{
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
    public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
    public Vector3 max { get => center + extents; set => SetMinMax(min, value); }
    public void SetMinMax(Vector3 mn, Vector3 mx) { extents = (mx - mn) * 0.5f; center = mn + extents; }
    static bool Le(Vector3 a, Vector3 b) => a.x <= b.x && a.y <= b.y && a.z <= b.z;
    public bool Intersects(Bounds o) => Le(min, o.max) && Le(o.min, max);
    public bool Contains(Vector3 p) => Le(min, p) && Le(p, max);
    public void Encapsulate(Vector3 p) { Vector3 a = min, b = max; SetMinMax(new(Math.Min(a.x, p.x), Math.Min(a.y, p.y), Math.Min(a.z, p.z)), new(Math.Max(b.x, p.x), Math.Max(b.y, p.y), Math.Max(b.z, p.z))); }
}

// Stands in for Unity's engine, which can't be had here: the value types and maths that the game's
// scripts use, as Unity defines them.
namespace UnityEngine;

public struct Vector2
{
    public float x;
    public float y;

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2 { x = v.x, y = v.y };
}

public struct Vector3
{
    public static readonly Vector3 one = new Vector3(1, 1, 1);

    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public Vector3 eulerAngles;

    /// <summary>
    /// Angles are stored as given, with neither Unity's wrap into 0 to 360 nor any rotation maths.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
}

public struct Color
{
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a = 1)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}

public static class Mathf
{
    public static float Ceil(float f) => (float) System.Math.Ceiling(f);
    public static int Min(int a, int b) => System.Math.Min(a, b);
}

public static class Random
{
    private static System.Random random = new System.Random();

    public static void InitState(int seed)
    {
        random = new System.Random(seed);
    }

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

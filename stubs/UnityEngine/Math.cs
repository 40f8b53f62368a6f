// Stand-in for the Unity engine: vectors, rotations, noise and random numbers.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    /// <summary>Euler angles are in degrees, applied z, then x, then y, as in Unity.</summary>
    public struct Quaternion
    {
        N.Quaternion q;

        public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };

        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad) };
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        internal static Quaternion Inverse(Quaternion r) => new Quaternion { q = N.Quaternion.Inverse(r.q) };

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
        public static Vector3 operator *(Quaternion r, Vector3 v)
        {
            var p = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
            return new Vector3(p.X, p.Y, p.Z);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        /// <summary>
        /// Throws when min is greater than max, as System.Math.Clamp does. Unity's Mathf.Clamp
        /// returns a value instead.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        /// <summary>Smooth 2-D gradient noise from 0 to 1: a hashed unit gradient at each whole point.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)MathF.Floor(x), yi = (int)MathF.Floor(y);
            float xf = x - xi, yf = y - yi;
            float u = Fade(xf), v = Fade(yf);
            float bottom = Lerp(Gradient(xi, yi, xf, yf), Gradient(xi + 1, yi, xf - 1, yf), u);
            float top = Lerp(Gradient(xi, yi + 1, xf, yf - 1), Gradient(xi + 1, yi + 1, xf - 1, yf - 1), u);
            return Clamp(Lerp(bottom, top, v) * 0.5f + 0.5f, 0f, 1f);
        }
        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
        static float Lerp(float a, float b, float t) => a + (b - a) * t;
        static float Gradient(int ix, int iy, float dx, float dy)
        {
            uint h = (uint)ix * 73856093u ^ (uint)iy * 19349663u;
            h = (h ^ (h >> 13)) * 1274126177u;
            float angle = (h >> 8) % 256 * (2 * MathF.PI / 256);
            return dx * MathF.Cos(angle) + dy * MathF.Sin(angle);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// Never returns max here, whereas Unity's float Range can.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        /// <summary>The max is left out.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }
}

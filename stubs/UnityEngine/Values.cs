// A stand-in for the Unity engine, not the engine itself: its value types and maths, with only
// the members that the game's scripts and the host call.
namespace UnityEngine
{
    /// <summary>
    /// Plain value structs and int maths for the game code; Random holds one shared generator that
    /// InitState replaces.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y; }
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }
    }

    public struct Quaternion
    {
        // The stand-in keeps the angles as given; nothing is rendered.
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f); }
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f); }
        }
    }

    public static class Mathf
    {
        public static int Max(int a, int b)
        {
            return System.Math.Max(a, b);
        }

        public static int Clamp(int value, int min, int max)
        {
            return System.Math.Clamp(value, min, max);
        }

        public static int Abs(int value)
        {
            return System.Math.Abs(value);
        }

        public static float Abs(float f)
        {
            return System.Math.Abs(f);
        }

        public static float Sin(float f)
        {
            return (float)System.Math.Sin(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)System.Math.Round(f);
        }
    }

    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static void InitState(int seed)
        {
            // Builds a System.Random from the seed; Unity seeds its own generator, so one seed
            // gives other numbers here than in Unity.
            s_random = new System.Random(seed);
        }

        /// <summary>The upper bound is exclusive, as for Unity's integer range.</summary>
        public static int Range(int min, int max)
        {
            return s_random.Next(min, max);
        }
    }
}

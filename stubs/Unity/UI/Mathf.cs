// A stand-in for the Unity engine (not the engine): float maths helpers.
using System;

namespace UnityEngine
{
    /// <summary>Float maths with Unity's names and rounding rules.</summary>
    public static class Mathf
    {
        /// <summary>π.</summary>
        public const float PI = MathF.PI;
        /// <summary>Degrees to radians factor.</summary>
        public const float Deg2Rad = MathF.PI / 180f;
        /// <summary>Radians to degrees factor.</summary>
        public const float Rad2Deg = 180f / MathF.PI;

        /// <summary>Smaller of two ints.</summary>
        public static int Min(int a, int b) => a < b ? a : b;
        /// <summary>Larger of two ints.</summary>
        public static int Max(int a, int b) => a > b ? a : b;
        /// <summary>Smaller of two floats.</summary>
        public static float Min(float a, float b) => a < b ? a : b;
        /// <summary>Larger of two floats.</summary>
        public static float Max(float a, float b) => a > b ? a : b;
        /// <summary>Absolute value.</summary>
        public static float Abs(float f) => MathF.Abs(f);
        /// <summary>Absolute value.</summary>
        public static int Abs(int value) => Math.Abs(value);
        /// <summary>Clamps a float to [min, max].</summary>
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        /// <summary>Clamps an int to [min, max].</summary>
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        /// <summary>Clamps to [0, 1].</summary>
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        /// <summary>Linear interpolation, t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        /// <summary>Sine.</summary>
        public static float Sin(float f) => MathF.Sin(f);
        /// <summary>Cosine.</summary>
        public static float Cos(float f) => MathF.Cos(f);
        /// <summary>Angle of (x, y) in radians.</summary>
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        /// <summary>Power.</summary>
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        /// <summary>1 for positive or zero, -1 for negative.</summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        /// <summary>Largest int not above f.</summary>
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        /// <summary>Nearest int, halves to even.</summary>
        public static int RoundToInt(float f) => (int)MathF.Round(f);

        private static readonly int[] Perm = BuildPerm();

        private static int[] BuildPerm()
        {
            var p = new int[512];
            var rng = new System.Random(0);
            for (int i = 0; i < 256; i++) p[i] = i;
            for (int i = 255; i > 0; i--) { int j = rng.Next(i + 1); (p[i], p[j]) = (p[j], p[i]); }
            for (int i = 0; i < 256; i++) p[256 + i] = p[i];
            return p;
        }

        /// <summary>2D gradient noise, roughly in [0, 1].</summary>
        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)MathF.Floor(x) & 255, yi = (int)MathF.Floor(y) & 255;
            float xf = x - MathF.Floor(x), yf = y - MathF.Floor(y);
            float u = Fade(xf), v = Fade(yf);
            int aa = Perm[Perm[xi] + yi], ab = Perm[Perm[xi] + yi + 1], ba = Perm[Perm[xi + 1] + yi], bb = Perm[Perm[xi + 1] + yi + 1];
            float x1 = Lerp(Grad(aa, xf, yf), Grad(ba, xf - 1f, yf), u);
            float x2 = Lerp(Grad(ab, xf, yf - 1f), Grad(bb, xf - 1f, yf - 1f), u);
            return Clamp01((Lerp(x1, x2, v) + 1f) * 0.5f);
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

        private static float Grad(int hash, float x, float y)
        {
            switch (hash & 3)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                default: return -x - y;
            }
        }
    }
}

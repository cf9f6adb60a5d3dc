// Stand-in for UnityEngine's Mathf (the engine is not here).
using System;

namespace UnityEngine
{
    public partial struct Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        /// <summary>
        /// This stub fixes Epsilon to the smallest denormal float. Unity uses the smallest normal
        /// float on platforms that flush denormals to zero.
        /// </summary>
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Asin(float f) { return (float)Math.Asin(f); }
        public static float Acos(float f) { return (float)Math.Acos(f); }
        public static float Atan(float f) { return (float)Math.Atan(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Exp(float power) { return (float)Math.Exp(power); }
        public static float Log(float f, float p) { return (float)Math.Log(f, p); }
        public static float Log(float f) { return (float)Math.Log(f); }
        public static float Log10(float f) { return (float)Math.Log10(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Min(params float[] values)
        {
            float least = values.Length > 0 ? values[0] : 0f;
            foreach (float v in values) least = Min(least, v);
            return least;
        }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static int Min(params int[] values)
        {
            int least = values.Length > 0 ? values[0] : 0;
            foreach (int v in values) least = Min(least, v);
            return least;
        }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Max(params float[] values)
        {
            float most = values.Length > 0 ? values[0] : 0f;
            foreach (float v in values) most = Max(most, v);
            return most;
        }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static int Max(params int[] values)
        {
            int most = values.Length > 0 ? values[0] : 0;
            foreach (int v in values) most = Max(most, v);
            return most;
        }

        public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

        public static float Lerp(float a, float b, float t) { return LerpUnclamped(a, b, Clamp01(t)); }
        public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
        // Goes the short way round from angle a to angle b.
        public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp01(t); }
        public static float InverseLerp(float a, float b, float value)
        {
            return a == b ? 0f : Clamp01((value - a) / (b - a));
        }
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            float gap = target - current;
            return Abs(gap) > maxDelta ? current + (gap < 0f ? -maxDelta : maxDelta) : target;
        }
        // Turns by at most maxDelta degrees, the short way round; lands on target once it is near enough.
        public static float MoveTowardsAngle(float current, float target, float maxDelta)
        {
            float turn = DeltaAngle(current, target);
            if (Abs(turn) < maxDelta) return target;
            return current + (turn < 0f ? -maxDelta : maxDelta);
        }
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            return LerpUnclamped(from, to, t * t * (3f - 2f * t));
        }
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
        }
        // A critically damped spring (stiffness k^2, damping 2k with k = 2 / smoothTime) pulls the value
        // toward the target. Each frame is one implicit Euler step, which stays stable for any deltaTime.
        // The spring pulls from at most maxSpeed * smoothTime away, which caps the speed near maxSpeed.
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            float settle = Max(smoothTime, 0.0001f);
            float k = 2f / settle;
            float reach = maxSpeed * settle;
            float pull = Clamp(target - current, -reach, reach);
            float brake = 1f + k * deltaTime;
            // This implicit Euler step gives values that differ frame by frame from Unity's, which
            // approximates the exponential decay with a polynomial.
            currentVelocity = (currentVelocity + deltaTime * k * k * pull) / (brake * brake);
            float next = current + currentVelocity * deltaTime;
            if ((target - current) * (target - next) < 0f)
            {
                // stepped past the target: stop on it
                currentVelocity = 0f;
                return target;
            }
            return next;
        }
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime);
        }
        // The signed turn from current to target, in (-180, 180].
        public static float DeltaAngle(float current, float target)
        {
            float turn = (target - current) % 360f;
            if (turn > 180f) return turn - 360f;
            if (turn <= -180f) return turn + 360f;
            return turn;
        }
        // t wrapped into [0, length).
        public static float Repeat(float t, float length)
        {
            float rest = t % length;
            return rest < 0f ? rest + length : rest;
        }
        // t bounced back and forth between 0 and length.
        public static float PingPong(float t, float length)
        {
            float along = Repeat(t, 2f * length);
            return along <= length ? along : 2f * length - along;
        }
        // Equal up to a relative error of one millionth (values at or next to zero compare absolutely).
        public static bool Approximately(float a, float b)
        {
            float gap = Abs(a - b);
            float scale = Max(Abs(a), Abs(b));
            return gap < scale * 1E-06f || gap < 1E-44f;
        }
        public static bool IsPowerOfTwo(int value) { return value > 0 && (value & (value - 1)) == 0; }
        public static int NextPowerOfTwo(int value)
        {
            if (value <= 0) return 0;
            value--;
            value |= value >> 1; value |= value >> 2; value |= value >> 4; value |= value >> 8; value |= value >> 16;
            return value + 1;
        }
        public static int ClosestPowerOfTwo(int value)
        {
            int next = NextPowerOfTwo(value);
            int prev = next >> 1;
            return (value - prev) < (next - value) ? prev : next;
        }
        public static float GammaToLinearSpace(float value)
        {
            if (value <= 0.04045f) return value / 12.92f;
            if (value < 1f) return Pow((value + 0.055f) / 1.055f, 2.4f);
            return Pow(value, 2.2f);
        }
        public static float LinearToGammaSpace(float value)
        {
            if (value <= 0f) return 0f;
            if (value <= 0.0031308f) return 12.92f * value;
            if (value < 1f) return 1.055f * Pow(value, 0.4166667f) - 0.055f;
            return Pow(value, 0.45454545f);
        }

        // Improved gradient noise (Perlin), mapped into [0, 1].
        private static readonly int[] s_perm = BuildPermutation();

        private static int[] BuildPermutation()
        {
            int[] p = new int[512];
            // This is a seeded shuffle, not Unity's table, so the noise at a given point differs
            // from Unity's.
            System.Random rnd = new System.Random(1337);
            int[] basePerm = new int[256];
            for (int i = 0; i < 256; i++) basePerm[i] = i;
            for (int i = 255; i > 0; i--)
            {
                int j = rnd.Next(i + 1);
                int tmp = basePerm[i]; basePerm[i] = basePerm[j]; basePerm[j] = tmp;
            }
            for (int i = 0; i < 512; i++) p[i] = basePerm[i & 255];
            return p;
        }

        private static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

        private static float Grad(int hash, float x, float y)
        {
            switch (hash & 7)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                case 3: return -x - y;
                case 4: return x;
                case 5: return -x;
                case 6: return y;
                default: return -y;
            }
        }

        public static float PerlinNoise(float x, float y)
        {
            float fx = Floor(x), fy = Floor(y);
            int xi = (int)((long)fx & 255), yi = (int)((long)fy & 255);
            float xf = x - fx, yf = y - fy;
            float u = Fade(xf), v = Fade(yf);
            int aa = s_perm[s_perm[xi] + yi];
            int ab = s_perm[s_perm[xi] + yi + 1];
            int ba = s_perm[s_perm[xi + 1] + yi];
            int bb = s_perm[s_perm[xi + 1] + yi + 1];
            float x1 = LerpUnclamped(Grad(aa, xf, yf), Grad(ba, xf - 1f, yf), u);
            float x2 = LerpUnclamped(Grad(ab, xf, yf - 1f), Grad(bb, xf - 1f, yf - 1f), u);
            // The clamp below keeps results in [0, 1]. Unity's noise can fall slightly outside
            // that range.
            float n = LerpUnclamped(x1, x2, v);
            // n is within about [-1, 1]
            return Clamp01(n * 0.5f + 0.5f);
        }
    }
}

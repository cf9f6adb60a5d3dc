// Stand-in for UnityEngine's Color32 (the engine is not here).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct Color32 : IFormattable
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public byte this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return r;
                    case 1: return g;
                    case 2: return b;
                    case 3: return a;
                    default: throw new IndexOutOfRangeException("A Color32 has channels 0 to 3 only, not " + index + ".");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: r = value; break;
                    case 1: g = value; break;
                    case 2: b = value; break;
                    case 3: a = value; break;
                    default: throw new IndexOutOfRangeException("A Color32 has channels 0 to 3 only, not " + index + ".");
                }
            }
        }

        // 0..1 to 0..255, to the nearest step.
        private static byte ToByte(float f)
        {
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f);
        }

        public static implicit operator Color32(Color c) { return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a)); }
        public static implicit operator Color(Color32 c) { return new Color(c.r, c.g, c.b, c.a) / 255f; }

        public static Color32 Lerp(Color32 a, Color32 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

        // Each channel moved from a towards b, the fraction dropped.
        public static Color32 LerpUnclamped(Color32 a, Color32 b, float t)
        {
            Color step = Color.LerpUnclamped(new Color(a.r, a.g, a.b, a.a), new Color(b.r, b.g, b.b, b.a), t);
            return new Color32((byte)step.r, (byte)step.g, (byte)step.b, (byte)step.a);
        }

        public override string ToString() { return ToString(null, null); }
        public string ToString(string format) { return ToString(format, null); }
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // A null formatProvider falls back to the current culture here. Unity formats with the
            // invariant culture instead.
            return string.Format("RGBA({0}, {1}, {2}, {3})", r.ToString(format, formatProvider), g.ToString(format, formatProvider), b.ToString(format, formatProvider), a.ToString(format, formatProvider));
        }
    }
}

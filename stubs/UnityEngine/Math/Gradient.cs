// Stand-in for UnityEngine's Gradient (the engine is not here): keys kept as given, evaluated by mode.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial class Gradient : IEquatable<Gradient>
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys;
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys;
        [SerializeField] private GradientMode m_Mode = GradientMode.Blend;

        public Gradient()
        {
            m_ColorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        }

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set
            {
                if (value == null || value.Length == 0) throw new ArgumentException("Gradient needs at least one color key.");
                GradientColorKey[] copy = (GradientColorKey[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_ColorKeys = copy;
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set
            {
                if (value == null || value.Length == 0) throw new ArgumentException("Gradient needs at least one alpha key.");
                GradientAlphaKey[] copy = (GradientAlphaKey[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_AlphaKeys = copy;
            }
        }

        public GradientMode mode { get { return m_Mode; } set { m_Mode = value; } }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = EvaluateColor(time);
            c.a = EvaluateAlpha(time);
            return c;
        }

        private Color EvaluateColor(float time)
        {
            GradientColorKey[] k = m_ColorKeys;
            if (k.Length == 1 || time <= k[0].time) return k[0].color;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].color;
            for (int i = 0; i < k.Length - 1; i++)
            {
                if (time <= k[i + 1].time)
                {
                    if (m_Mode == GradientMode.Fixed) return k[i + 1].color;
                    float span = k[i + 1].time - k[i].time;
                    float t = span > 0f ? (time - k[i].time) / span : 1f;
                    if (m_Mode == GradientMode.PerceptualBlend) return PerceptualLerp(k[i].color, k[i + 1].color, t);
                    return Color.LerpUnclamped(k[i].color, k[i + 1].color, t);
                }
            }
            return k[k.Length - 1].color;
        }

        private float EvaluateAlpha(float time)
        {
            GradientAlphaKey[] k = m_AlphaKeys;
            if (k.Length == 1 || time <= k[0].time) return k[0].alpha;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].alpha;
            for (int i = 0; i < k.Length - 1; i++)
            {
                if (time <= k[i + 1].time)
                {
                    if (m_Mode == GradientMode.Fixed) return k[i + 1].alpha;
                    float span = k[i + 1].time - k[i].time;
                    float t = span > 0f ? (time - k[i].time) / span : 1f;
                    return Mathf.LerpUnclamped(k[i].alpha, k[i + 1].alpha, t);
                }
            }
            return k[k.Length - 1].alpha;
        }

        // Blend in the Oklab space, from and to gamma-space sRGB.
        private static Color PerceptualLerp(Color a, Color b, float t)
        {
            Vector3 la = ToOklab(a.linear), lb = ToOklab(b.linear);
            Vector3 l = Vector3.LerpUnclamped(la, lb, t);
            Color c = FromOklab(l).gamma;
            c.a = Mathf.LerpUnclamped(a.a, b.a, t);
            return c;
        }

        private static Vector3 ToOklab(Color c)
        {
            float l = 0.4122214708f * c.r + 0.5363325363f * c.g + 0.0514459929f * c.b;
            float m = 0.2119034982f * c.r + 0.6806995451f * c.g + 0.1073969566f * c.b;
            float s = 0.0883024619f * c.r + 0.2817188376f * c.g + 0.6299787005f * c.b;
            l = (float)Math.Cbrt(l); m = (float)Math.Cbrt(m); s = (float)Math.Cbrt(s);
            return new Vector3(
                0.2104542553f * l + 0.7936177850f * m - 0.0040720468f * s,
                1.9779984951f * l - 2.4285922050f * m + 0.4505937099f * s,
                0.0259040371f * l + 0.7827717662f * m - 0.8086757660f * s);
        }

        private static Color FromOklab(Vector3 lab)
        {
            float l = lab.x + 0.3963377774f * lab.y + 0.2158037573f * lab.z;
            float m = lab.x - 0.1055613458f * lab.y - 0.0638541728f * lab.z;
            float s = lab.x - 0.0894841775f * lab.y - 1.2914855480f * lab.z;
            l = l * l * l; m = m * m * m; s = s * s * s;
            return new Color(
                4.0767416621f * l - 3.3077115913f * m + 0.2309699292f * s,
                -1.2684380046f * l + 2.6097574011f * m - 0.3413193965f * s,
                -0.0041960863f * l - 0.7034186147f * m + 1.7076147010f * s,
                1f);
        }

        public override bool Equals(object o) { return o is Gradient g && Equals(g); }

        public bool Equals(Gradient other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_Mode != other.m_Mode || m_ColorKeys.Length != other.m_ColorKeys.Length || m_AlphaKeys.Length != other.m_AlphaKeys.Length) return false;
            for (int i = 0; i < m_ColorKeys.Length; i++)
            {
                if (!m_ColorKeys[i].Equals(other.m_ColorKeys[i])) return false;
            }
            for (int i = 0; i < m_AlphaKeys.Length; i++)
            {
                if (!m_AlphaKeys[i].Equals(other.m_AlphaKeys[i])) return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return m_Mode.GetHashCode() ^ (m_ColorKeys.Length << 4) ^ (m_AlphaKeys.Length << 8);
        }
    }
}

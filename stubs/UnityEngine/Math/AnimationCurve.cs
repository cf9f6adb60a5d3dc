// Stand-in for UnityEngine's AnimationCurve (the engine is not here): Hermite/Bezier evaluation with wrap modes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public partial class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] private Keyframe[] m_Curve = new Keyframe[0];
        [SerializeField] private WrapMode m_PreInfinity = WrapMode.ClampForever;
        [SerializeField] private WrapMode m_PostInfinity = WrapMode.ClampForever;

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Curve.Clone(); }
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_Curve = copy;
            }
        }

        public Keyframe this[int index] { get { return m_Curve[index]; } }

        public int length { get { return m_Curve.Length; } }

        public WrapMode preWrapMode { get { return m_PreInfinity; } set { m_PreInfinity = value; } }
        public WrapMode postWrapMode { get { return m_PostInfinity; } set { m_PostInfinity = value; } }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_Curve.Length; i++)
            {
                if (m_Curve[i].time == key.time) return -1;
            }
            List<Keyframe> list = new List<Keyframe>(m_Curve);
            int index = 0;
            while (index < list.Count && list[index].time < key.time) index++;
            list.Insert(index, key);
            m_Curve = list.ToArray();
            return index;
        }

        public int MoveKey(int index, Keyframe key)
        {
            if (index < 0 || index >= m_Curve.Length) throw new ArgumentException("The curve has no key " + index + ".");
            List<Keyframe> list = new List<Keyframe>(m_Curve);
            list.RemoveAt(index);
            // keep keys at distinct times: a move onto another key's time replaces nothing, the moved key wins
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].time == key.time)
                {
                    list.RemoveAt(i);
                    break;
                }
            }
            int newIndex = 0;
            while (newIndex < list.Count && list[newIndex].time < key.time) newIndex++;
            list.Insert(newIndex, key);
            m_Curve = list.ToArray();
            return newIndex;
        }

        public void RemoveKey(int index)
        {
            if (index < 0 || index >= m_Curve.Length) throw new ArgumentException("The curve has no key " + index + ".");
            List<Keyframe> list = new List<Keyframe>(m_Curve);
            list.RemoveAt(index);
            m_Curve = list.ToArray();
        }

        public void ClearKeys() { m_Curve = new Keyframe[0]; }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Curve;
            if (k.Length == 0) return 0f;
            if (k.Length == 1) return k[0].value;

            float start = k[0].time;
            float end = k[k.Length - 1].time;
            float range = end - start;

            if (time < start)
            {
                time = WrapTime(time, start, range, m_PreInfinity);
                if (time <= start) return k[0].value;
            }
            else if (time > end)
            {
                time = WrapTime(time, start, range, m_PostInfinity);
                if (time >= end) return k[k.Length - 1].value;
            }

            int i = 0;
            while (i < k.Length - 2 && time >= k[i + 1].time) i++;
            return EvaluateSegment(k[i], k[i + 1], time);
        }

        private static float WrapTime(float time, float start, float range, WrapMode mode)
        {
            if (range <= 0f) return start;
            switch (mode)
            {
                case WrapMode.Loop:
                    return start + Mathf.Repeat(time - start, range);
                case WrapMode.PingPong:
                    return start + Mathf.PingPong(time - start, range);
                default:
                    return Mathf.Clamp(time, start, start + range);
            }
        }

        private static float EvaluateSegment(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;

            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1) || float.IsNaN(m0) || float.IsNaN(m1)) return k0.value;

            bool outWeighted = (k0.weightedMode & WeightedMode.Out) != 0;
            bool inWeighted = (k1.weightedMode & WeightedMode.In) != 0;
            float t = (time - k0.time) / dt;

            if (!outWeighted && !inWeighted)
            {
                float t2 = t * t, t3 = t2 * t;
                float h00 = 2f * t3 - 3f * t2 + 1f;
                float h10 = t3 - 2f * t2 + t;
                float h01 = -2f * t3 + 3f * t2;
                float h11 = t3 - t2;
                return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
            }

            // Weighted segment: a cubic Bezier whose control points lie along the tangents at the
            // given fractions (weights) of the segment's duration.
            float w0 = outWeighted ? k0.outWeight : Keyframe.DefaultWeight;
            float w1 = inWeighted ? k1.inWeight : Keyframe.DefaultWeight;
            float x1 = w0;
            float x2 = 1f - w1;
            float y0 = k0.value;
            float y1 = k0.value + m0 * w0 * dt;
            float y2 = k1.value - m1 * w1 * dt;
            float y3 = k1.value;

            float u = SolveBezierX(x1, x2, t);
            float iu = 1f - u;
            return iu * iu * iu * y0 + 3f * iu * iu * u * y1 + 3f * iu * u * u * y2 + u * u * u * y3;
        }

        // Finds u in [0,1] with Bx(u) = x for x control points 0, x1, x2, 1.
        private static float SolveBezierX(float x1, float x2, float x)
        {
            float lo = 0f, hi = 1f, u = x;
            for (int iter = 0; iter < 40; iter++)
            {
                float iu = 1f - u;
                float bx = 3f * iu * iu * u * x1 + 3f * iu * u * u * x2 + u * u * u;
                float diff = bx - x;
                if (Math.Abs(diff) < 1E-6f) return u;
                if (diff > 0f) hi = u; else lo = u;
                float deriv = 3f * iu * iu * x1 + 6f * iu * u * (x2 - x1) + 3f * u * u * (1f - x2);
                float next = deriv > 1E-6f ? u - diff / deriv : (lo + hi) * 0.5f;
                if (next <= lo || next >= hi) next = (lo + hi) * 0.5f;
                u = next;
            }
            return u;
        }

        /// <summary>
        /// The weight argument is ignored in this stub, unlike Unity, which applies it as the
        /// smoothing weight of the key's tangents.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= m_Curve.Length) return;
            Keyframe key = m_Curve[index];
            float tangent = 0f;
            if (index > 0 && index < m_Curve.Length - 1)
            {
                Keyframe prev = m_Curve[index - 1], next = m_Curve[index + 1];
                float dtPrev = key.time - prev.time, dtNext = next.time - key.time;
                float sPrev = dtPrev > 0f ? (key.value - prev.value) / dtPrev : 0f;
                float sNext = dtNext > 0f ? (next.value - key.value) / dtNext : 0f;
                tangent = (sPrev + sNext) * 0.5f;
            }
            key.inTangent = tangent;
            key.outTangent = tangent;
            m_Curve[index] = key;
        }

        public override bool Equals(object o) { return o is AnimationCurve c && Equals(c); }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_PreInfinity != other.m_PreInfinity || m_PostInfinity != other.m_PostInfinity) return false;
            if (m_Curve.Length != other.m_Curve.Length) return false;
            for (int i = 0; i < m_Curve.Length; i++)
            {
                if (!m_Curve[i].Equals(other.m_Curve[i])) return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = m_Curve.Length;
            for (int i = 0; i < m_Curve.Length; i++) hash = hash * 31 + m_Curve[i].GetHashCode();
            return hash;
        }
    }
}

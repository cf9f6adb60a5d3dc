// Stand-in for UnityEngine's Plane (the engine is not here).
using System;
using System.Globalization;

namespace UnityEngine
{
    public partial struct Plane : IFormattable
    {
        // The plane holds the points p with Dot(unitNormal, p) + offset == 0; offset is the signed
        // distance from the plane to the world origin, measured along the normal.
        private Vector3 unitNormal;
        private float offset;

        public Plane(Vector3 inNormal, float d)
        {
            unitNormal = inNormal.normalized;
            offset = d;
        }

        public Plane(Vector3 inNormal, Vector3 inPoint) : this(inNormal, 0f)
        {
            offset = -Vector3.Dot(unitNormal, inPoint);
        }

        // Seen from the normal's side, a, b and c run clockwise.
        public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }

        public Vector3 normal { get { return unitNormal; } set { unitNormal = value; } }
        public float distance { get { return offset; } set { offset = value; } }

        public Plane flipped { get { return new Plane(-unitNormal, -offset); } }

        public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint) { this = new Plane(inNormal, inPoint); }

        public void Set3Points(Vector3 a, Vector3 b, Vector3 c) { this = new Plane(a, b, c); }

        public void Flip() { this = flipped; }

        // Every point of the plane moves by the translation.
        public void Translate(Vector3 translation) { offset -= Vector3.Dot(unitNormal, translation); }

        public Vector3 ClosestPointOnPlane(Vector3 point) { return point - unitNormal * GetDistanceToPoint(point); }

        // Signed: positive on the side the normal points to.
        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(unitNormal, point) + offset; }

        public bool GetSide(Vector3 point) { return GetDistanceToPoint(point) > 0f; }

        public bool SameSide(Vector3 inPt0, Vector3 inPt1) { return GetSide(inPt0) == GetSide(inPt1); }

        // How far along the ray it meets the plane; false when the ray runs parallel to the plane or
        // meets it behind its origin (enter is then negative).
        public bool Raycast(Ray ray, out float enter)
        {
            float closing = Vector3.Dot(unitNormal, ray.direction);
            if (Mathf.Approximately(closing, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = -GetDistanceToPoint(ray.origin) / closing;
            return enter > 0f;
        }

        public override string ToString() { return ToString(null, null); }
        public string ToString(string format) { return ToString(format, null); }
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F2";
            if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            return string.Format("(normal:{0}, distance:{1})", unitNormal.ToString(format, formatProvider), offset.ToString(format, formatProvider));
        }
    }
}

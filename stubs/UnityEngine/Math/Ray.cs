// Stand-in for UnityEngine's Ray (the engine is not here).
using System;
using System.Globalization;

namespace UnityEngine
{
    public partial struct Ray : IFormattable
    {
        private Vector3 start;
        private Vector3 heading;

        public Ray(Vector3 origin, Vector3 direction)
        {
            start = origin;
            heading = direction.normalized;
        }

        public Vector3 origin { get { return start; } set { start = value; } }
        public Vector3 direction { get { return heading; } set { heading = value.normalized; } }

        public Vector3 GetPoint(float distance) { return start + heading * distance; }

        public override string ToString() { return ToString(null, null); }
        public string ToString(string format) { return ToString(format, null); }
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F2";
            if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            return string.Format("Origin: {0}, Dir: {1}", start.ToString(format, formatProvider), heading.ToString(format, formatProvider));
        }
    }
}

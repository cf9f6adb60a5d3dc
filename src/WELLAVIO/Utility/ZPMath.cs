using UnityEngine;

namespace WELLAVIO.Utility
{
	/// <summary>
	/// Math helpers: random values from a seeded System.Random (so peers that share a seed draw the
	/// same values), float packing into a byte for the network, circle points and powers of two.
	/// </summary>
	public static class ZPMath
	{
		/// <summary>A float in [min, max).</summary>
		public static float RandomFloat(System.Random rand, float min, float max)
		{
			return (float)rand.NextDouble() * (max - min) + min;
		}

		/// <summary>A point inside the sphere of radius 1, drawn by rejection from the cube.</summary>
		public static Vector3 RandomPointInUnitSphere(System.Random rand)
		{
			while (true)
			{
				Vector3 p = new Vector3(RandomFloat(rand, -1f, 1f), RandomFloat(rand, -1f, 1f), RandomFloat(rand, -1f, 1f));
				if (p.sqrMagnitude <= 1f)
				{
					return p;
				}
			}
		}

		/// <summary>A point spread evenly over the triangle a, b, c.</summary>
		public static Vector3 RandomTrianglePoint(Vector3 a, Vector3 b, Vector3 c, System.Random rand)
		{
			float u = (float)rand.NextDouble();
			float v = (float)rand.NextDouble();
			// Folding the unit square onto its lower triangle keeps the spread even.
			if (u + v > 1f)
			{
				u = 1f - u;
				v = 1f - v;
			}
			return a + (b - a) * u + (c - a) * v;
		}

		/// <summary>
		/// Packs value, clamped to [min, max], into a byte: min gives 0 and max gives 255.
		/// </summary>
		public static byte CompressFloat(float value, float min, float max)
		{
			float t = Mathf.Clamp01((value - min) / (max - min));
			return (byte)Mathf.RoundToInt(t * 255f);
		}

		/// <summary>Unpacks a CompressFloat byte onto [min, max].</summary>
		public static float DecompressFloat(byte value, float min, float max)
		{
			return min + (max - min) * (value / 255f);
		}

		/// <summary>
		/// The point at angle degrees (from +Z towards +X) on the horizontal circle of radius around
		/// center.
		/// </summary>
		public static Vector3 CirclePosition(Vector3 center, float radius, float angle)
		{
			float rad = angle * Mathf.Deg2Rad;
			return center + new Vector3(Mathf.Sin(rad) * radius, 0f, Mathf.Cos(rad) * radius);
		}

		/// <summary>The smallest power of two that is at least value (1 for value 1 or less).</summary>
		public static int CeilPower2(int value)
		{
			int result = 1;
			while (result < value)
			{
				result <<= 1;
			}
			return result;
		}
	}
}

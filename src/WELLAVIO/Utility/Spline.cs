using System.Collections.Generic;
using UnityEngine;

namespace WELLAVIO.Utility
{
	/// <summary>
	/// A smooth path through added points (cubic curves whose tangents follow the neighbouring
	/// points), walked by distance: StepSpline moves a cursor along it and CurrentStepT is the
	/// cursor's place from 0 (first point) to 1 (last point), spread evenly over the path's length.
	/// Call CalculateSpline after adding the points.
	/// </summary>
	public class Spline
	{
		private const int SamplesPerSegment = 16;

		private readonly List<Vector3> m_points = new List<Vector3>();
		// Four control points per segment.
		private readonly List<Vector3> m_controls = new List<Vector3>();
		// Path length at each sample, SamplesPerSegment samples per segment plus the end.
		private readonly List<float> m_sampleLengths = new List<float>();
		private float m_totalLength;
		private float m_stepDistance;

		public int PointCount => m_points.Count;

		/// <summary>The cursor's place along the path, 0 to 1.</summary>
		public float CurrentStepT => m_totalLength > 0f ? Mathf.Clamp01(m_stepDistance / m_totalLength) : 1f;

		public void AddPoint(Vector3 point)
		{
			m_points.Add(point);
		}

		public void Clear()
		{
			m_points.Clear();
			m_controls.Clear();
			m_sampleLengths.Clear();
			m_totalLength = 0f;
		}

		public void ResetStep()
		{
			m_stepDistance = 0f;
		}

		/// <summary>
		/// Builds the curves through the points. Each point's tangent is half the vector from its
		/// previous to its next point (at the ends, the vector to the one neighbour), and tension
		/// scales how far the curve follows it: 0 gives straight lines, 1/3 a Catmull-Rom curve.
		/// </summary>
		public void CalculateSpline(float tension)
		{
			m_controls.Clear();
			m_sampleLengths.Clear();
			m_totalLength = 0f;
			if (m_points.Count < 2)
			{
				return;
			}

			for (int i = 0; i < m_points.Count - 1; i++)
			{
				Vector3 p0 = m_points[i];
				Vector3 p3 = m_points[i + 1];
				m_controls.Add(p0);
				m_controls.Add(p0 + Tangent(i) * tension);
				m_controls.Add(p3 - Tangent(i + 1) * tension);
				m_controls.Add(p3);
			}

			int segments = m_points.Count - 1;
			Vector3 last = m_points[0];
			m_sampleLengths.Add(0f);
			for (int s = 0; s < segments; s++)
			{
				for (int k = 1; k <= SamplesPerSegment; k++)
				{
					Vector3 p = Bezier(s, k / (float)SamplesPerSegment);
					m_totalLength += Vector3.Distance(last, p);
					m_sampleLengths.Add(m_totalLength);
					last = p;
				}
			}
		}

		/// <summary>
		/// Moves the cursor distance along the path. Returns true once the cursor has reached the
		/// end (also when the spline has no curve), false while there is path left.
		/// </summary>
		public bool StepSpline(float distance)
		{
			if (m_totalLength <= 0f)
			{
				return true;
			}
			m_stepDistance += distance;
			if (m_stepDistance >= m_totalLength)
			{
				m_stepDistance = m_totalLength;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The position and the direction of travel (not normalized) at t (0 to 1 of the length).
		/// </summary>
		public void EvaluateSpline(float t, ref Vector3 position, ref Vector3 forward)
		{
			if (m_controls.Count == 0)
			{
				if (m_points.Count > 0)
				{
					position = m_points[0];
				}
				return;
			}

			float distance = Mathf.Clamp01(t) * m_totalLength;
			int sample = 1;
			while (sample < m_sampleLengths.Count - 1 && m_sampleLengths[sample] < distance)
			{
				sample++;
			}
			float before = m_sampleLengths[sample - 1];
			float span = m_sampleLengths[sample] - before;
			float u = ((sample - 1) + (span > 0f ? (distance - before) / span : 0f)) / SamplesPerSegment;
			int segment = Mathf.Min((int)u, m_points.Count - 2);
			float local = u - segment;

			position = Bezier(segment, local);
			forward = BezierDerivative(segment, local);
		}

		private Vector3 Tangent(int i)
		{
			Vector3 prev = m_points[Mathf.Max(i - 1, 0)];
			Vector3 next = m_points[Mathf.Min(i + 1, m_points.Count - 1)];
			// End points have one neighbour, so their one-sided difference is doubled to match.
			float scale = (i == 0 || i == m_points.Count - 1) ? 1f : 0.5f;
			return (next - prev) * scale;
		}

		private Vector3 Bezier(int segment, float t)
		{
			int c = segment * 4;
			float u = 1f - t;
			return u * u * u * m_controls[c] + 3f * u * u * t * m_controls[c + 1] + 3f * u * t * t * m_controls[c + 2] + t * t * t * m_controls[c + 3];
		}

		private Vector3 BezierDerivative(int segment, float t)
		{
			int c = segment * 4;
			float u = 1f - t;
			return 3f * u * u * (m_controls[c + 1] - m_controls[c]) + 6f * u * t * (m_controls[c + 2] - m_controls[c + 1]) + 3f * t * t * (m_controls[c + 3] - m_controls[c + 2]);
		}
	}
}

using UnityEngine;

/// <summary>
/// A spline of cubic Bezier curves joined end to end: control points 0-3 make the first curve, 3-6
/// the second, and so on. The points are kept in local space; GetControlPoint, SetControlPoint and
/// GetPoint work in world space.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	[SerializeField]
	private Vector3[] points = new Vector3[]
	{
		new Vector3(1f, 0f, 0f),
		new Vector3(2f, 0f, 0f),
		new Vector3(3f, 0f, 0f),
		new Vector3(4f, 0f, 0f)
	};

	public int ControlPointCount
	{
		get { return points.Length; }
	}

	private int CurveCount
	{
		get { return (points.Length - 1) / 3; }
	}

	public Vector3 GetControlPoint(int index)
	{
		return transform.TransformPoint(points[index]);
	}

	public void SetControlPoint(int index, Vector3 point)
	{
		points[index] = transform.InverseTransformPoint(point);
	}

	/// <summary>
	/// The point at t along the whole spline, t running from 0 at the first control point to 1 at
	/// the last.
	/// </summary>
	public Vector3 GetPoint(float t)
	{
		int i;
		if (t >= 1f)
		{
			t = 1f;
			i = points.Length - 4;
		}
		else
		{
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}
}

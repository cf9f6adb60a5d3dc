/*
 * Plain value type holding a line segment's two endpoints, its color and a depth-test flag.
 */
using UnityEngine;

public struct DebugLine
{
	public Vector3 start;
	public Vector3 end;
	public Color color;
	public bool depth_test;
	
	public DebugLine(Vector3 _start, Vector3 _end, Color _color, bool _depth_test)
	{
		start = _start;
		end = _end;
		color = _color;
		depth_test = _depth_test;
	}
}

using UnityEngine;

namespace WELLAVIO.Net
{
	/// <summary>
	/// A synced Vector2 (what generated scripts declare for a synced Vector2 variable).
	/// </summary>
	public class NetVec2 : NetVar<Vector2>
	{
		public NetVec2(Vector2 value) : base(value)
		{
		}
	}
}

using UnityEngine;

namespace WELLAVIO.Net
{
	/// <summary>
	/// A synced Vector3, such as a player's position or rotation.
	/// </summary>
	public class NetVec3 : NetVar<Vector3>
	{
		public NetVec3(Vector3 value) : base(value)
		{
		}
	}
}

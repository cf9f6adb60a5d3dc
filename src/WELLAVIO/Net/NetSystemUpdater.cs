using UnityEngine;

namespace WELLAVIO.Net
{
	/// <summary>
	/// Runs the network each frame while a session is open: created by NetSystem when a server or
	/// client starts, kept across scene loads.
	/// </summary>
	public class NetSystemUpdater : MonoBehaviour
	{
		private static NetSystemUpdater s_instance;

		internal static void Ensure()
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("NetSystem");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<NetSystemUpdater>();
			}
		}

		private void Update()
		{
			NetSystem.Update();
		}
	}
}

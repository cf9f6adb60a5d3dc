/*
 * Stores a target behaviour and method name and, during play, messages the target's game object
 * with that name.
 */
namespace I2.Loc
{
	/// <summary>
	/// Event callback data structure for sending message events.
	/// </summary>
	[System.Serializable]
	public class EventCallback
	{
		public UnityEngine.MonoBehaviour Target;
		public string MethodName = string.Empty;

		public void Execute(UnityEngine.Object Sender = null)
		{
			// Does nothing outside play mode or when either field is unset.
			if (HasCallback() && UnityEngine.Application.isPlaying)
				Target.gameObject.SendMessage(MethodName, Sender, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}

		public bool HasCallback()
		{
			return Target != null && !string.IsNullOrEmpty(MethodName);
		}
	}
}

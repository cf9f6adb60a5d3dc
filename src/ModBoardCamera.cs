/*
 * Exposes BoardCamera tuning values (distance, speed, dampening, look-ahead, minimum move and
 * curve) as mod properties that forward directly to the camera. Three getter-only properties
 * marked ModIgnore also expose the tracked object, the track offset and the Camera.
 */
using UnityEngine;

[ModSerialized(typeof(BoardCamera), "Board Camera", "\uF03D", false, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Camera", PummelModTypeFlags.Map, true)]
public class ModBoardCamera : ModBehaviour
{
	private BoardCamera m_boardCamera
	{
		get
		{
			return (BoardCamera)this.Component;
		}
		set
		{
			this.Component = value;
		}
	}

	public override void SetupComponents()
	{
		// Stores the BoardCamera as the base Component but, unlike the other wrappers, does not
		// call base.SetupComponents afterwards.
		this.m_boardCamera = base.gameObject.GetOrAddBehaviour<BoardCamera>(this.GetIndex, WorkshopController.CurrentActiveMod.IsEditor || !base.enabled);
	}

	public float cameraDistance
	{
		get
		{
			return this.m_boardCamera.cameraDistance;
		}
		set
		{
			this.m_boardCamera.cameraDistance = value;
		}
	}

	public Vector3 moveDampener
	{
		get
		{
			return this.m_boardCamera.moveDampener;
		}
		set
		{
			this.m_boardCamera.moveDampener = value;
		}
	}

	public float speed
	{
		get
		{
			return this.m_boardCamera.speed;
		}
		set
		{
			this.m_boardCamera.speed = value;
		}
	}

	public float lookAheadDistance
	{
		get
		{
			return this.m_boardCamera.lookAheadDistance;
		}
		set
		{
			this.m_boardCamera.lookAheadDistance = value;
		}
	}

	public Vector3 moveMinimum
	{
		get
		{
			return this.m_boardCamera.moveMinimum;
		}
		set
		{
			this.m_boardCamera.moveMinimum = value;
		}
	}

	public float maxSpeed
	{
		get
		{
			return this.m_boardCamera.maxSpeed;
		}
		set
		{
			this.m_boardCamera.maxSpeed = value;
		}
	}

	public AnimationCurve curve
	{
		get
		{
			return this.m_boardCamera.curve;
		}
		set
		{
			this.m_boardCamera.curve = value;
		}
	}

	/// <summary>
	/// Getter-only, so this reports the camera's current target but cannot change it.
	/// </summary>
	[ModIgnore]
	public Transform TrackedObject
	{
		get
		{
			return this.m_boardCamera.TrackedObject;
		}
	}

	[ModIgnore]
	public Vector3 TrackOffset
	{
		get
		{
			return this.m_boardCamera.TrackOffset;
		}
	}

	[ModIgnore]
	public Camera Cam
	{
		get
		{
			return this.m_boardCamera.Cam;
		}
	}
}

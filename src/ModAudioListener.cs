/*
 * Wraps an AudioListener that is marked not addable, fetching or adding it in SetupComponents and
 * passing the Sphere clickable collider type to the base setup.
 */
using UnityEngine;

[ModSerialized(typeof(AudioListener), "Audio Listener", "\uF025", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Orange, "Audio", PummelModTypeFlags.All, true, addable = false)]
[ModQuadGizmo(ModGizmoSettings.GizmoQuadSectionNames.Default)]
public class ModAudioListener : ModBehaviour
{
	private AudioListener m_audioListener
	{
		get
		{
			return (AudioListener)this.Component;
		}
		set
		{
			this.Component = value;
		}
	}

	public override void SetupComponents()
	{
		this.m_audioListener = base.gameObject.GetOrAddBehaviour<AudioListener>(this.GetIndex, WorkshopController.CurrentActiveMod.IsEditor || !base.enabled);
		base.SetupComponents(ModBehaviour.ModClickableColliderType.Sphere);
	}
}

/*
 * Plays a clip through an AudioSource target, or as a one-shot at any other target's world
 * position.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModActionMeta("Play Sound", IconType.Audio, IconColor.AudioOrange, "Play a sound globally or from an existing audio source.", ActionCategory.Utility, PummelModTypeFlags.All)]
[ModWikiPageURL("https://modwiki.example/wiki/Play_Sound_Action")]
public class PlaySoundAction : TargetAction
{
	[SerializeField]
	private ModAssetReference<AudioClip> m_clip = new ModAssetReference<AudioClip>();

	[SerializeField]
	private float m_volume = 1f;

	public AudioClip Clip
	{
		get
		{
			return m_clip.Asset;
		}
		set
		{
			m_clip.Asset = value;
		}
	}

	public PlaySoundAction()
		: base(ModActionType.PlaySound)
	{
	}

	protected override void ExecuteOnTarget(Component component)
	{
		// An AudioSource keeps its own clip when none is set here, and m_volume is not used on
		// this path.
		if (component is AudioSource audioSource)
		{
			if (m_clip.Asset != null)
			{
				audioSource.clip = m_clip.Asset;
			}
			audioSource.Play();
		}
		else
		{
			// Every other component plays a one-shot at its position, using m_volume.
			AudioSystem.PlayOneShot(m_clip.Asset, component.transform.position, m_volume);
		}
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		object obj = m_clip.Asset;
		ModEditorGui.InputObject("Clip", "Clip", typeof(PlaySoundAction), obj, this, AssetLocation.Internal | AssetLocation.External, 0, SerializableGuid.Empty, null);
		m_clip.Asset = ((obj == null) ? null : ((AudioClip)obj));
		// The slider keeps the volume within 0..1.
		ModEditorGui.InputSliderFloat("Volume", ref m_volume, 0f, 1f, "%.3f", 1f);
	}

	protected override string GetAdvancedTargetLabel()
	{
		return "Audio Sources";
	}

	protected override Type GetAcceptedTargetType()
	{
		return typeof(AudioSource[]);
	}
}

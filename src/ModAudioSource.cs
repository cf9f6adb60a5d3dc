/*
 * Forwards AudioSource settings as mod properties and sends output to a mixer group chosen by SFX
 * or Music type. It also supports previews: PreviewAudio enables the source and plays the clip.
 * Update then ends the preview once playback stops, by disabling the source.
 */
using UnityEngine;

[ModWikiPageURL("https://workshop.example/wiki/Audio_Source_Component")]
[ModSerialized(typeof(AudioSource), "Audio Source", "\uF028", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Orange, "Audio", PummelModTypeFlags.All, true)]
[ModCustomInspector(typeof(ModAudioSourceInspector))]
[ModCustomGizmo(typeof(ModAudioSourceGizmo), false, false)]
[ModQuadGizmo(ModGizmoSettings.GizmoQuadSectionNames.Default)]
public class ModAudioSource : ModBehaviour
{
	private AudioSource m_audioSource
	{
		get
		{
			return (AudioSource)this.Component;
		}
		set
		{
			this.Component = value;
		}
	}

	public bool IsPreviewingAudio()
	{
		return this.m_isPreviewingAudio;
	}

	public override void SetupComponents()
	{
		this.m_audioSource = base.gameObject.GetOrAddBehaviour<AudioSource>(this.GetIndex, WorkshopController.CurrentActiveMod.IsEditor || !base.enabled);
		base.SetupComponents(ModBehaviour.ModClickableColliderType.Sphere);
	}

	public ModAudioSource.AudioSourceType audioSourceType
	{
		get
		{
			return this.m_audioSourceType;
		}
		set
		{
			// Also runs when the type is unchanged but no mixer group is assigned yet, so setting
			// the default SFX still routes the output. SFX maps to Effect and anything else to
			// Music.
			if (this.m_audioSourceType != value || this.m_audioSource.outputAudioMixerGroup == null)
			{
				this.m_audioSourceType = value;
				this.m_audioSource.outputAudioMixerGroup = AudioSystem.GetMixerGroup((this.m_audioSourceType == ModAudioSource.AudioSourceType.SFX) ? SoundType.Effect : SoundType.Music);
			}
		}
	}

	public AudioClip audioClip
	{
		get
		{
			return this.m_audioSource.clip;
		}
		set
		{
			this.m_audioSource.clip = value;
		}
	}

	public bool playOnAwake
	{
		get
		{
			return this.m_audioSource.playOnAwake;
		}
		set
		{
			this.m_audioSource.playOnAwake = value;
			// Turning playOnAwake on starts playback at once if the source is active and has a
			// clip.
			if (this.m_audioSource.playOnAwake && this.m_audioSource.isActiveAndEnabled && this.m_audioSource.clip != null)
			{
				this.m_audioSource.Play();
			}
		}
	}

	public bool loop
	{
		get
		{
			return this.m_audioSource.loop;
		}
		set
		{
			this.m_audioSource.loop = value;
		}
	}

	public float volume
	{
		get
		{
			return this.m_audioSource.volume;
		}
		set
		{
			this.m_audioSource.volume = value;
		}
	}

	public float pitch
	{
		get
		{
			return this.m_audioSource.pitch;
		}
		set
		{
			this.m_audioSource.pitch = value;
		}
	}

	public float stereoPanning
	{
		get
		{
			return this.m_audioSource.panStereo;
		}
		set
		{
			this.m_audioSource.panStereo = value;
		}
	}

	public float spatialBlend
	{
		get
		{
			return this.m_audioSource.spatialBlend;
		}
		set
		{
			this.m_audioSource.spatialBlend = value;
		}
	}

	public bool useDopplerEffect
	{
		get
		{
			// Any nonzero doppler level reads as on, and the setter writes only 1 or 0, so a level
			// of 0.5 becomes 1 after a round trip.
			return this.m_audioSource.dopplerLevel != 0f;
		}
		set
		{
			this.m_audioSource.dopplerLevel = (float)(value ? 1 : 0);
		}
	}

	public AudioRolloffMode rolloffMode
	{
		get
		{
			return this.m_audioSource.rolloffMode;
		}
		set
		{
			this.m_audioSource.rolloffMode = value;
		}
	}

	public float minDistance
	{
		get
		{
			return this.m_audioSource.minDistance;
		}
		set
		{
			this.m_audioSource.minDistance = value;
		}
	}

	public float maxDistance
	{
		get
		{
			return this.m_audioSource.maxDistance;
		}
		set
		{
			this.m_audioSource.maxDistance = value;
		}
	}

	public void PreviewAudio()
	{
		if (this.m_audioSource.clip != null)
		{
			this.m_isPreviewingAudio = true;
			this.m_audioSource.enabled = true;
			// With playOnAwake set, enabling the source starts playback on its own, so Play is
			// called only otherwise.
			if (!this.m_audioSource.playOnAwake)
			{
				this.m_audioSource.Play();
			}
		}
	}

	public void StopPreviewAudio()
	{
		this.m_isPreviewingAudio = false;
		// Ends the preview by disabling the source rather than calling Stop.
		this.m_audioSource.enabled = false;
	}

	private void Update()
	{
		// A looping clip never stops playing, so its preview lasts until StopPreviewAudio is
		// called.
		if (this.m_isPreviewingAudio && !this.m_audioSource.isPlaying)
		{
			this.StopPreviewAudio();
		}
	}

	/// <summary>
	/// Defaults to SFX, the first enum value.
	/// </summary>
	private ModAudioSource.AudioSourceType m_audioSourceType;

	private bool m_isPreviewingAudio;

	public enum AudioSourceType
	{
		SFX,
		Music
	}
}

using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays the game's sounds: one-shots (by clip or by the name of a clip in the system's list, flat
/// or at a world position), looping positional sounds and the music, each on its own AudioSource
/// routed to the mixer group of its sound type. A one-shot's source is destroyed when the clip has
/// played. pitchVariance shifts each play's pitch by a random amount up to that much either way.
/// </summary>
public class AudioSystem : MonoBehaviour
{
	[SerializeField]
	private AudioClip[] m_clips = new AudioClip[0];

	/// <summary>
	/// Indexed by SoundType.
	/// </summary>
	[SerializeField]
	private AudioMixerGroup[] m_mixerGroups = new AudioMixerGroup[0];

	private static AudioSystem s_instance;

	private static AudioSource s_musicSource;

	private static Coroutine s_musicFade;

	private void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	public static AudioMixerGroup GetMixerGroup(SoundType type)
	{
		if (s_instance == null || (int)type >= s_instance.m_mixerGroups.Length)
		{
			return null;
		}
		return s_instance.m_mixerGroups[(int)type];
	}

	/// <summary>
	/// Plays the clip of the system's list with that name; an unknown name plays nothing.
	/// </summary>
	public static AudioSource PlayOneShot(string clipName, float volume = 1f, float pitchVariance = 0f, float pitch = 1f)
	{
		AudioClip clip = FindClip(clipName);
		if (clip == null)
		{
			Debug.LogWarning("AudioSystem: no clip named " + clipName);
			return null;
		}
		return PlayOneShot(clip, volume, pitchVariance, pitch);
	}

	public static AudioSource PlayOneShot(AudioClip clip, float volume = 1f, float pitchVariance = 0f, float pitch = 1f)
	{
		if (clip == null)
		{
			return null;
		}
		AudioSource source = CreateSource(clip, SoundType.Effect, volume, pitch, pitchVariance);
		source.spatialBlend = 0f;
		source.Play();
		DestroyWhenPlayed(source);
		return source;
	}

	public static AudioSource PlayOneShot(AudioClip clip, Vector3 position, float volume = 1f, AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic, float minDistance = 1f, float maxDistance = 500f, float pitchVariance = 0f)
	{
		if (clip == null)
		{
			return null;
		}
		AudioSource source = CreatePositionalSource(clip, SoundType.Effect, position, volume, rolloffMode, minDistance, maxDistance, pitchVariance);
		source.Play();
		DestroyWhenPlayed(source);
		return source;
	}

	/// <summary>
	/// Starts a looping sound at a world position; the caller fades it out (which removes it) or
	/// destroys the returned source.
	/// </summary>
	public static TempAudioSource PlayLoopingPositional(AudioClip clip, Vector3 position, float volume, AudioRolloffMode rolloffMode, float minDistance, float maxDistance, float pitchVariance)
	{
		if (clip == null)
		{
			return null;
		}
		AudioSource source = CreatePositionalSource(clip, SoundType.Looping, position, volume, rolloffMode, minDistance, maxDistance, pitchVariance);
		source.loop = true;
		source.Play();
		return source.gameObject.AddComponent<TempAudioSource>();
	}

	/// <summary>
	/// Switches the music to clip, fading the new music in to volume over fadeTime seconds. The same
	/// clip already playing only changes its volume.
	/// </summary>
	public static void PlayMusic(AudioClip clip, float fadeTime, float volume)
	{
		if (s_musicSource == null)
		{
			GameObject musicObject = new GameObject("Music");
			DontDestroyOnLoad(musicObject);
			s_musicSource = musicObject.AddComponent<AudioSource>();
			s_musicSource.playOnAwake = false;
			s_musicSource.loop = true;
			s_musicSource.outputAudioMixerGroup = GetMixerGroup(SoundType.Music);
		}

		if (s_instance != null && s_musicFade != null)
		{
			s_instance.StopCoroutine(s_musicFade);
			s_musicFade = null;
		}

		bool sameClip = s_musicSource.clip == clip && s_musicSource.isPlaying;
		if (!sameClip)
		{
			s_musicSource.clip = clip;
			s_musicSource.Play();
		}

		if (fadeTime > 0f && !sameClip && s_instance != null)
		{
			s_musicSource.volume = 0f;
			s_musicFade = s_instance.StartCoroutine(FadeMusic(volume, fadeTime));
		}
		else
		{
			s_musicSource.volume = volume;
		}
	}

	private static IEnumerator FadeMusic(float volume, float fadeTime)
	{
		float time = 0f;
		while (time < fadeTime)
		{
			time += Time.deltaTime;
			s_musicSource.volume = Mathf.Lerp(0f, volume, time / fadeTime);
			yield return null;
		}
		s_musicSource.volume = volume;
		s_musicFade = null;
	}

	private static AudioClip FindClip(string clipName)
	{
		if (s_instance == null)
		{
			return null;
		}
		foreach (AudioClip clip in s_instance.m_clips)
		{
			if (clip != null && clip.name == clipName)
			{
				return clip;
			}
		}
		return null;
	}

	private static AudioSource CreateSource(AudioClip clip, SoundType type, float volume, float pitch, float pitchVariance)
	{
		GameObject sourceObject = new GameObject("OneShotAudio_" + clip.name);
		AudioSource source = sourceObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch + Random.Range(-pitchVariance, pitchVariance);
		source.outputAudioMixerGroup = GetMixerGroup(type);
		return source;
	}

	private static AudioSource CreatePositionalSource(AudioClip clip, SoundType type, Vector3 position, float volume, AudioRolloffMode rolloffMode, float minDistance, float maxDistance, float pitchVariance)
	{
		AudioSource source = CreateSource(clip, type, volume, 1f, pitchVariance);
		source.transform.position = position;
		source.spatialBlend = 1f;
		source.rolloffMode = rolloffMode;
		source.minDistance = minDistance;
		source.maxDistance = maxDistance;
		return source;
	}

	private static void DestroyWhenPlayed(AudioSource source)
	{
		float pitch = Mathf.Max(Mathf.Abs(source.pitch), 0.01f);
		Destroy(source.gameObject, source.clip.length / pitch);
	}
}

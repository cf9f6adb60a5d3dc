using System.Collections;
using UnityEngine;

/// <summary>
/// A sound source that lives only as long as its sound: FadeAudio fades it in, or fades it out
/// and then removes it.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class TempAudioSource : MonoBehaviour
{
    private AudioSource m_source;
    private Coroutine m_fade;

    public AudioSource Source
    {
        get
        {
            if (m_source == null)
            {
                m_source = GetComponent<AudioSource>();
            }
            return m_source;
        }
    }

    /// <summary>
    /// Fades the volume over time seconds: In from 0 up to the present volume, Out down to 0, after
    /// which the source's object is destroyed.
    /// </summary>
    public void FadeAudio(float time, FadeType type)
    {
        if (m_fade != null)
        {
            StopCoroutine(m_fade);
        }
        m_fade = StartCoroutine(Fade(time, type));
    }

    private IEnumerator Fade(float time, FadeType type)
    {
        float fullVolume = Source.volume;
        float elapsed = 0f;
        while (elapsed < time)
        {
            float t = elapsed / time;
            Source.volume = type == FadeType.In ? fullVolume * t : fullVolume * (1f - t);
            elapsed += Time.deltaTime;
            yield return null;
        }
        m_fade = null;
        if (type == FadeType.In)
        {
            Source.volume = fullVolume;
        }
        else
        {
            Source.volume = 0f;
            Destroy(gameObject);
        }
    }
}

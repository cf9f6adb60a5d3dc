/*
 * At Start, writes volume to the AudioSource (the sibling one if none is assigned), keeps the
 * existing volume when volume is -1, then logs an error.
 */
using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent (typeof(AudioSource))]
public class SetVolume : MonoBehaviour
{
	public AudioSource audioSource;
	public float volume = -1.0f;
	void Start ()
	{
		if (audioSource == null)
			audioSource = GetComponent<AudioSource> ();

		audioSource.volume = volume == -1.0f ? audioSource.volume : volume;
		Debug.LogError ("DEPRECATED : REMOVE THIS SCRIPT");
	}
}

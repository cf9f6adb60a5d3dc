/*
 * On start, passes the assigned clip and fade time to AudioSystem.PlayMusic.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	public void Start()
	{
		AudioSystem.PlayMusic(this.clip, this.fade_time, 1f);
	}

	public AudioClip clip;

	public float fade_time = 1.5f;
}

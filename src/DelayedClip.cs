/*
 * Holds an audio clip, its delay time and a time counter starting at zero.
 */
using UnityEngine;

public class DelayedClip
{
    public AudioClip clip;
    public float delay_time;
    public float time_counter;

    public DelayedClip(AudioClip _clip, float _delay_time)
    {
        clip = _clip; delay_time = _delay_time;
    }
}

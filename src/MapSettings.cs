/*
 * Holds a map's music and ambience clips, each with its own volume.
 */
using UnityEngine;

public class MapSettings : MonoBehaviour {

	public AudioClip music;
	public float musicVol;
	public AudioClip ambience;
	public float ambienceVol;

}

/*
 * Grows a podium from flat to its authored height and turns on one podium object per player.
 */
using System.Collections.Generic;
using UnityEngine;

public class CountingPodium : MonoBehaviour
{
	public enum podiumState { flat, stretching, expanded };
	[SerializeField] podiumState curPodiumState;
	[SerializeField] Vector3 endScale;
	public List<GameObject> podiums;

	// Start is called before the first frame update
	void Start()
	{
		// The scale authored in the scene becomes the target, and y is flattened to zero.
		endScale = transform.localScale;
		transform.localScale = new Vector3(endScale.x, 0, endScale.z);
	}

	public void StartStretching()
	{
		// Only the first call acts, because the state leaves flat.
		if(curPodiumState == podiumState.flat)
		{
			curPodiumState = podiumState.stretching;
			// podiums must hold at least as many entries as there are players.
			for(int i = 0; i < GameManager.GetPlayerCount(); i++)
			{
				podiums[i].SetActive(true);
			}
			LeanTween.scale(gameObject, endScale, 0.35f).setEase(LeanTweenType.easeOutBack);
			// The state is marked expanded as soon as the tween starts.
			curPodiumState = podiumState.expanded;
		}
	}
}

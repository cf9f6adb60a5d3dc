/*
 * Shows one kill feed entry with a killer name and a target name. It stays at full alpha until
 * fadeTime before lifeLength ends, then fades out and destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BarnBrawlKillFeedText : MonoBehaviour
{
	public float lifeLength = 5f;

	public float fadeTime = 1f;

	public CanvasGroup canvasGroup;

	public Text killerNameText;

	public Text targetNameText;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(lifeLength - fadeTime);
		while (canvasGroup.alpha > 0f)
		{
			// With fadeTime 1, alpha drops by 1 per second, so a fully opaque entry fades out in
			// one second.
			canvasGroup.alpha -= (1f / fadeTime) * Time.deltaTime;
			yield return null;
		}
		Object.Destroy(base.gameObject);
	}

	public void SetText(string killerName, string targetName)
	{
		killerNameText.text = killerName;
		targetNameText.text = targetName;
	}
}

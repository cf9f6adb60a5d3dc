/*
 * Asset holding impact effect prefabs for metal, sand, stone and wood hits, water leaks and their
 * extinguishing, plus several flesh variants.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ImpactPrefabs", menuName = "ImpactManager/ImpactPrefabs", order = 1)]
public class ImpactPrefabs : ScriptableObject
{
	public GameObject metalHitEffect;

	public GameObject sandHitEffect;

	public GameObject stoneHitEffect;

	public GameObject waterLeakEffect;

	public GameObject waterLeakExtinguishEffect;

	public GameObject[] fleshHitEffects;

	public GameObject woodHitEffect;
}

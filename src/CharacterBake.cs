using UnityEngine;

using System.Collections;


/// <summary>
/// Bakes the skinned mesh's current pose into a static mesh, then swaps to the static renderer and
/// stops animation.
/// </summary>
public class CharacterBake : MonoBehaviour
{
	public AnimationAdditiveTransform[] additives;
	public Animator anim;
	public SkinnedMeshRenderer smr;
	public MeshFilter mf;
	public MeshRenderer mr;

	WaitForEndOfFrame endFrame = new WaitForEndOfFrame();
	WaitForSeconds waitSeconds = new WaitForSeconds(0.2f);

	IEnumerator Start()
	{

		// Important if two games are running in the same process,
		// so we don't pick up old, bad meshes
		yield return waitSeconds;

		// Always wise to yield before rendering, just to give the GPU
		// some breathing room to set up the assets for baking
		yield return endFrame;

		// A fresh mesh is created for every bake.
		mf.sharedMesh = new Mesh();
		smr.BakeMesh(mf.sharedMesh);

		mr.enabled = true;
		// The animator and additives are disabled after the bake, because the static mesh no
		// longer follows them.
		smr.enabled = false;
		anim.enabled = false;

		for(int i = 0; i < additives.Length; i++)
		{
			additives[i].enabled = false;
		}
	}
}

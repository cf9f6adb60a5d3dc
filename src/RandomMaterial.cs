/*
 * On Start, assigns one randomly chosen entry of materials as the renderer's shared material, but
 * only if both the renderer and the array exist.
 */
using UnityEngine;

public class RandomMaterial : MonoBehaviour
{
	public Material[] materials;

	private void Start()
	{
		Renderer component = GetComponent<Renderer>();
		if (component != null && materials != null && materials.Length != 0)
		{
			component.sharedMaterial = materials[Random.Range(0, materials.Length)];
		}
	}
}

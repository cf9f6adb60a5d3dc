/*
 * Spawns a grid of prefab copies on Start, with one row per material, and gives each copy a mesh
 * from the matching array entry.
 */
using UnityEngine;

public class CharactersTest : MonoBehaviour
{
	[SerializeField]
	public MyArray[] meshes;
	public Material[] materials;
	public GameObject prefab;

	public struct CharacterSet
	{
		public Mesh m;
		public Texture2D t;
	}


	void Start()
	{
		float width = 2;
		float height = 1;
		float currWidth = 0;
		float currHeigh = 0;
		float gap = 2;
		float gapWidth = 1.25f;
		for(int i = 0; i < materials.Length; i++)
		{
			// meshes must have at least as many entries as materials, because row i reads
			// meshes[i].
			for(int j = 0; j < meshes[i].myArray.Length; j++)
			{
				// Rows step by gap along x and columns by gapWidth along z; row 1, column 2 sits 2
				// lower in x and 2.5 lower in z than the first copy.
				Vector3 position = new Vector3(transform.localScale.x / gap - width - currHeigh, transform.localScale.y / gap, transform.localScale.x / gap - height - currWidth);
				position += transform.position;
				SkinnedMeshRenderer sexy = Instantiate(prefab, position, Quaternion.Euler(0, -90, 0)).GetComponentInChildren<SkinnedMeshRenderer>();
				sexy.sharedMesh = meshes[i].myArray[j];
				sexy.material = materials[i];
				currWidth += gapWidth;
			}
			currHeigh += gap;
			currWidth = 0;
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	[System.Serializable]
	public class MyArray
	{
		public Mesh[] myArray;
	}
}

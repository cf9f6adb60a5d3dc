using UnityEngine;

public class RandomIslandBase : MonoBehaviour
{
	// The size of the island
	private const float ISLAND_SIZE = 14f;

	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		// A flat 14 x 14 outline centred on the object, drawn in the Scene view only.
		Gizmos.DrawWireCube(transform.position, new Vector3(RandomIslandBase.ISLAND_SIZE, 0.1f, RandomIslandBase.ISLAND_SIZE));
	}
}

/*
 * Holds two Inspector-editable strings, a path and an object name, and defines no methods.
 */
using UnityEngine;

public class CombineMeshes : MonoBehaviour
{
	public string path;
	public string objectName;
}

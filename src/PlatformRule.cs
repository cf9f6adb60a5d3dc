using System;
using UnityEngine;

/// <summary>
/// One rule of SetStateForPlatforms: on the listed platforms the target objects are set active, and
/// the target components enabled, as enableState says.
/// </summary>
[Serializable]
public class PlatformRule
{
	public PlatformTypeFlags platforms;
	public bool enableState;
	public GameObject[] targetObjects = new GameObject[0];
	public Behaviour[] targetComponents = new Behaviour[0];
}

using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Rendering;

/// <summary>
/// Declares a component with no members, so attaching it adds no behaviour.
/// </summary>
public class DisableAAOnXbox : MonoBehaviour
{

}

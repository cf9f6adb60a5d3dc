using UnityEngine;

/// <summary>
/// The scene object of the results screen that the result composite effect belongs to.
/// </summary>
public class ResultSceenScene : MonoBehaviour
{
}

using UnityEngine;

[System.Serializable]
public class PlayerResultPositions
{
    /// <summary>
    /// The serialized array of positions that this class holds.
    /// </summary>
    public Vector3[] positions;
}

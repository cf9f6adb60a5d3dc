/*
 * Serializable layout values: camera position and orthographic scale, cell size and scale.
 */
using UnityEngine;

[System.Serializable]
public class MinigamesOnlyPlayersUISettings
{
    public Vector3 cameraPos;
    public float cameraOrthoScale;
    public float cellSize;
    public float scale = 1;
}

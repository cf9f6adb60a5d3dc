using UnityEngine;

/// <summary>
/// Plain record pairing an object with a cloth vertex index; the index is not range-checked.
/// </summary>
public class ClothAttachment
{
    public int vertexIndex;
    public GameObject obj;

    public ClothAttachment(GameObject obj, int vertexIndex)
    {
        this.vertexIndex = vertexIndex;
        this.obj = obj;
    }
}

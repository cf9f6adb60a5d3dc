/*
 * Scrolls the mesh material's main texture by setting its offset from elapsed time each frame.
 */
using UnityEngine;

public class TexScroll : MonoBehaviour
{
    public Vector2 scroll_direction = new Vector2(1f, 1f);

    public float scroll_speed = 1f;

    private Material mat;

    private void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
    }

    private void Update()
    {
        // The offset is absolute, not incremental: direction (1,1) with speed 0.5 at 4 seconds
        // gives (2,2).
        mat.SetTextureOffset("_MainTex", scroll_direction * (scroll_speed * Time.time));
    }
}

using UnityEngine;
using UnityEngine.UI;

public class ImageScroll : MonoBehaviour
{
    public Vector2 scroll_direction = new Vector2(1, 1);
    public float scroll_speed = 1;

    private Material mat;

    // Start is called before the first frame update
    void Start()
    {
        mat = GetComponent<Image>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // Offset follows total elapsed time, e.g. speed 2 at 3 seconds with direction (1,1) gives
        // (6,6).
        mat.SetTextureOffset("_MainTex", scroll_direction * (scroll_speed * Time.time));
        mat.mainTextureOffset = scroll_direction * (scroll_speed * Time.time);
    }
}

using UnityEngine;

public class AlignWithCamera : MonoBehaviour
{
    Camera m_camera;

    // Use this for initialization
    void Start()
    {
        m_camera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        // Copying the camera's rotation keeps the object parallel to the view plane.
        if  (m_camera != null)
        this.transform.rotation = m_camera.transform.rotation;
    }
}

/*
 * Each frame turns the object to look along the line from a camera to itself, spinning it about
 * that line. The camera is the main one, then the current one if enabled, then the first enabled
 * camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
    public float rotSpeed = 10.0f;
    float curRot;

    Camera m_cam;

    // Use this for initialization
    void Start () {
        m_cam = Camera.main;
        if (m_cam == null)
            m_cam = FindObjectOfType<Camera>();
    }

    void Update()
    {

        m_cam = Camera.main;

        // A disabled main camera is kept when no enabled current camera exists, so the later loop
        // is skipped.
        if (m_cam == null || !m_cam.enabled)
        {
            //try current camera
            if (Camera.current != null && Camera.current.enabled)
            {
                m_cam = Camera.current;
            }
        }

        if (m_cam == null)
        {
            //search for any camera!
            for (int i = 0; i < Camera.allCameras.Length; i++)
            {
                Camera cam = Camera.allCameras[i];
                if (cam != null && cam.enabled)
                {
                    m_cam = cam;
                    break;
                }
            }
        }

        if (m_cam == null)
            return;

        Vector3 diff = transform.position - m_cam.transform.position;
        // Rolls the look rotation by curRot, wrapped below 360 degrees, about the viewing
        // direction.
        transform.rotation = Quaternion.AngleAxis(curRot % 360.0f, diff.normalized) * Quaternion.LookRotation(diff.normalized);
        curRot += rotSpeed * Time.deltaTime;
    }
}

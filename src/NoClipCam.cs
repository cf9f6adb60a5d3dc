/*
 * Debug fly camera that does nothing unless GameManager.DEBUGGING is set. F11 toggles it, WASD
 * moves it along its own axes, Shift triples speed, and holding the right mouse button turns it.
 * Mouse input comes from Rewired when ReInput is ready and from Unity's Input otherwise.
 */
using UnityEngine;
using Rewired;

public class NoClipCam : MonoBehaviour
{
    public float speed = 30f;
    public bool active = true;
    public MonoBehaviour[] disableComponents;

    private float x;
    private float y;	
	private float mouse_sensitivity = 0.5f;

    void Start()
    {
        Setup();

        // Sensitivity stays 0.5 if Rewired is ready at start and becomes 2.5 otherwise.
        mouse_sensitivity *= ReInput.isReady ? 1 : 5;
    }

    public void Setup()
    {
        // Seeds yaw and pitch from the current rotation so that mouse look continues from it
        // instead of snapping.
        x = transform.rotation.eulerAngles.y;
        y = transform.rotation.eulerAngles.x;
    }

    void Update()
    {
        if (!GameManager.DEBUGGING)
            return;

        if (Input.GetKeyDown(KeyCode.F11))
        {
            active = !active;
            // Each component in disableComponents is enabled exactly while the camera is inactive.
            foreach (MonoBehaviour comp in disableComponents)
                comp.enabled = !active;
        }

        if (!active)
            return;

        // At speed 30 and 60 fps this is 0.5 units per frame, or 1.5 with Shift.
        float spd_mod = speed * Time.deltaTime;

        if (Input.GetKey(KeyCode.LeftShift))
            spd_mod *= 3;

        if (Input.GetKey(KeyCode.W))
            transform.position += transform.forward * spd_mod;

        if (Input.GetKey(KeyCode.S))
            transform.position -= transform.forward * spd_mod;

        if (Input.GetKey(KeyCode.A))
            transform.position -= transform.right * spd_mod;

        if (Input.GetKey(KeyCode.D))
            transform.position += transform.right * spd_mod;

		if (ReInput.isReady ? ReInput.controllers.Mouse.GetButton(1) : Input.GetMouseButton(1))
		{
			Vector2 delta = ReInput.isReady
				? new Vector2(ReInput.controllers.Mouse.GetAxis(0), ReInput.controllers.Mouse.GetAxis(1))
				: new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
			x += delta.x * mouse_sensitivity;
			y -= delta.y * mouse_sensitivity;
			transform.localRotation = Quaternion.Euler(y, x, 0);
		}
	}
}

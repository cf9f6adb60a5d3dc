/*
 * Enables Rewired joystick auto-assignment and assigns connected joysticks immediately on Start.
 */
using UnityEngine;
using Rewired;

public class JoystickAssignment : MonoBehaviour
{
	private void Start()
	{
		ReInput.configuration.autoAssignJoysticks = true;
		ReInput.controllers.AutoAssignJoysticks();
	}
}

using System;
using UnityEngine;
using WELLAVIO.Net;
using Steamworks;
using Rewired;

public class PlatformUtility
{
    public static string GetUsername()
    {
        // Without Steam initialized, the OS account name is used so a name is always returned.
        if (!SteamManager.Initialized)
        {
            return System.Environment.UserName;
        }
        return SteamFriends.GetPersonaName();
    }

    /// <summary>
    /// Returns the first joystick with the specified controller id
    /// </summary>
    public static Joystick GetJoystickWithControllerID(long controllerID)
    {
        var joysticks = Rewired.ReInput.controllers.Joysticks;

        foreach (var joystick in joysticks)
        {
            // Joysticks that report no system id can never match and are skipped.
            if (joystick.systemId.HasValue)
            {
                if (controllerID == joystick.systemId.Value)
                {
                    return joystick;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns rewired's id for the first joystick with the specified controller id
    /// </summary>
    public static int GetJoystickIDControllerID(long controllerID)
    {
        var controller = PlatformUtility.GetJoystickWithControllerID(controllerID);
        if (controller != null)
        {
            return controller.id;
        }
        // 0 is returned when no joystick matches the controller id.
        return 0;
    }
}

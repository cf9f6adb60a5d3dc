/*
 * Wraps a game player's input object for mods. Public enums name the buttons and axes, and private
 * switches translate them into the game's input action IDs. Each public query first passes through
 * PlayerExists, so a missing player or input gives a neutral value (zero vector, false or 0) and a
 * logged warning instead of an exception.
 */
using UnityEngine;

public enum MOD_InputButton
{
    Accept,
    Cancel,
    Action1,
    Action2,
}

public enum MOD_InputAxis
{
    MoveHorizontal,
    MoveVertical,

    LookHorizontal,
    LookVertical
}

[ModAPI]
public class MOD_Input 
{
    /// <summary>
    /// Returns the normalized movement direction given the players current input
    /// </summary>
    [ModAPI]
    public static Vector3 GetNormalizedMovement( GamePlayer player )
    {
        if( !PlayerExists( player ) )
        {
            return Vector3.zero;
        }

        float h = player.RewiredPlayer.GetAxis(InputActions.Horizontal);;
        float v = player.RewiredPlayer.GetAxis(InputActions.Vertical);;

        // Horizontal input goes to x and vertical input to z, with y fixed at 0. A full diagonal
        // of (1, 1) becomes roughly (0.707, 0, 0.707), so analog magnitude is lost, and zero input
        // stays zero.
        return new Vector3(h, 0f, v).normalized;
    }

    /// <summary>
    /// Returns whether a button is pressed by the player specified
    /// </summary>
    [ModAPI]
    public static bool GetButton( GamePlayer player, MOD_InputButton button)
    {
        if (!PlayerExists(player))
        {
            return false;
        }

        int inputAction = ButtonToAction(button);

        return player.RewiredPlayer.GetButton(inputAction);
    }
    /// <summary>
    /// Same guard and mapping as GetButton, but it queries the input object's GetButtonDown instead
    /// of GetButton.
    /// </summary>
    [ModAPI]
    public static bool GetButtonDown(GamePlayer player, MOD_InputButton button)
    {
        if (!PlayerExists(player))
        {
            return false;
        }

        int inputAction = ButtonToAction(button);

        return player.RewiredPlayer.GetButtonDown(inputAction);
    }

    private static int ButtonToAction( MOD_InputButton button )
    {
        switch( button )
        {
            case MOD_InputButton.Accept:
                return InputActions.Accept;
            case MOD_InputButton.Cancel:
                return InputActions.Cancel;
            case MOD_InputButton.Action1:
                return InputActions.Action1;
            case MOD_InputButton.Action2:
                return InputActions.Action2;
        }
        // Any enum value outside the four cases falls through to action ID 0.
        return 0;
    }

    [ModAPI]
    public static float GetAxis( GamePlayer player, MOD_InputAxis axis )
    {
        if( !PlayerExists(player) )
        {
            return 0f;
        }

        int inputAxis = AxisToAction(axis);

        return player.RewiredPlayer.GetAxis(inputAxis);
    }

    private static int AxisToAction( MOD_InputAxis axis )
    {
        switch( axis )
        {
            case MOD_InputAxis.MoveHorizontal:
                return InputActions.Horizontal;
            case MOD_InputAxis.MoveVertical:
                return InputActions.Vertical;
            case MOD_InputAxis.LookHorizontal:
                return InputActions.LookHorizontal;
            case MOD_InputAxis.LookVertical:
                return InputActions.LookVertical;
        }
        // Any axis value outside the four cases falls through to action ID 0.
        return 0;
    }

    /// <summary>
    /// Every public query here goes through this guard. It logs a warning and returns false when
    /// either the player or its input object is null.
    /// </summary>
    private static bool PlayerExists(GamePlayer player)
    {
        if( player == null || player.RewiredPlayer == null ) 
        {
            Debug.LogWarning("Cannot get button player or player input is null");
            return false;
        }
        return true;
    }
}

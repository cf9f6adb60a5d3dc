using UnityEngine;

/// <summary>
/// One frame of movement input for a CharacterMover: the stick axis and whether jump was pressed.
/// </summary>
public struct CharacterMoverInput
{
    public Vector2 axis;
    public bool jump;

    public CharacterMoverInput(Vector2 axis, bool jump)
    {
        this.axis = axis;
        this.jump = jump;
    }

    /// <summary>
    /// With nullInput the input is cleared: no movement and no jump.
    /// </summary>
    public void NullInput(bool nullInput)
    {
        if (nullInput)
        {
            axis = Vector2.zero;
            jump = false;
        }
    }
}

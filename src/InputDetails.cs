using System;
using System.Linq;
using Rewired;

/// <summary>
/// One control shown to the player: the keyboard and joystick actions that press it and what it
/// does.
/// </summary>
[Serializable]
public class InputDetails
{
    public string keyboardAction = "";
    public string joystickAction = "";
    public int keyboardActionID;
    public int joystickActionID;
    public string description = "";
    public bool detailed;
    public Pole axisContribution;
    public ControllerType controllerType;
    /// <summary>
    /// Set by no constructor, so it keeps its default unless assigned.
    /// </summary>
    public InputDetailsPriority priority;

    public InputDetails() { }

    /// <summary>
    /// One action for both keyboard and joystick.
    /// </summary>
    public InputDetails(int actionID, string description) : this(actionID, actionID, description) { }

    public InputDetails(int keyboardActionID, int joystickActionID, string description)
        : this(keyboardActionID, joystickActionID, description, false, Pole.Positive, ControllerType.Keyboard) { }

    public InputDetails(int actionID, string description, bool detailed, Pole axisContribution)
        : this(actionID, actionID, description, detailed, axisContribution, ControllerType.Keyboard) { }

    public InputDetails(int actionID, string description, bool detailed, Pole axisContribution, ControllerType controllerType)
        : this(actionID, actionID, description, detailed, axisContribution, controllerType) { }

    public InputDetails(int keyboardActionID, int joystickActionID, string description, bool detailed, Pole axisContribution, ControllerType controllerType)
    {
        this.keyboardActionID = keyboardActionID;
        this.joystickActionID = joystickActionID;
        // The names are looked up once here. A later change to the ids leaves them stale.
        keyboardAction = ActionName(keyboardActionID);
        joystickAction = ActionName(joystickActionID);
        this.description = description;
        this.detailed = detailed;
        this.axisContribution = axisContribution;
        this.controllerType = controllerType;
    }

    /// <summary>
    /// The name of an action is the name of its id in InputActions.
    /// </summary>
    private static string ActionName(int actionID)
    {
        // Takes the first const field of InputActions whose value matches, or "" when none does.
        // Every const there must be an int, or the unboxing cast throws.
        return typeof(InputActions).GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == actionID)?.Name ?? "";
    }
}

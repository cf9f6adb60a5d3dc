using System;

/// <summary>
/// The controls shown before a minigame starts: the keyboard actions and, when they differ, the
/// controller actions.
/// </summary>
[Serializable]
public class InputHelp
{
    public bool seperateControllerActions;
    public InputDetails[] keyboard = new InputDetails[0];
    public InputDetails[] controller = new InputDetails[0];
}

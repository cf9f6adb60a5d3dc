using UnityEngine;

/// <summary>
/// Breadcrumb histories are chosen actions, which the user can use to jump back in the history of opened editors.
/// </summary>
public class ActionEditorBreadcrumb
{
    private readonly ActionWindowTriggerInfo m_triggerInfo;

    private Color m_grey = new Color(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// Stores a copy of the struct, but its Trigger is still the same object the action editor
    /// edits.
    /// </summary>
    public ActionEditorBreadcrumb(ActionWindowTriggerInfo triggerInfo)
    {
        this.m_triggerInfo = triggerInfo;
    }

    public string GetFullnameText()
    {
        return $"{m_triggerInfo.ObjectInfo} ~\uF0E7{m_triggerInfo.TriggerName}";
    }

    public ActionWindowTriggerInfo GetTriggerInfo()
    {
        return m_triggerInfo;
    }
}

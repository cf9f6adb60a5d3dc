using UnityEngine;

/// <summary>
/// A text note left in the scene for the mod's creators. It does nothing in play; in the editor it
/// shows a note icon and can be clicked.
/// </summary>
[ModSerialized(typeof(ModNote), "Note", "\uF249", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Yellow, "Default", PummelModTypeFlags.All, true)]
[ModCustomInspector(typeof(ModNoteInspector))]
[ModQuadGizmo(0)]
public class ModNote : ModBehaviour
{
    [SerializeField]
    private string m_text = "";

    public string Text
    {
        get => m_text;
        set => m_text = value;
    }

    public override void SetupComponents()
    {
        base.SetupComponents(ModClickableColliderType.Sphere);
    }
}

/*
 * Exposes a capsule collider to the mod editor as a serialized component. SetupComponents obtains
 * the CapsuleCollider and stores it in the base Component slot, and each inspector property then
 * reads and writes straight through to that collider. Setup has to run before any property is
 * used, because every getter and setter dereferences the stored collider.
 */
using UnityEngine;

/// <summary>
/// A custom behaviour for a basic which can be serialized in the mod editor.
/// </summary>
[ModWikiPageURL("https://workshop.gamemods.example/wiki/Capsule_Collider_Component")]
[ModSerialized(typeof(CapsuleCollider), "Capsule Collider", "\uF46B", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Green, "Physics", PummelModTypeFlags.All, true)]
[ModCustomGizmo(typeof(ModCapsuleColliderGizmo))]
public class ModCapsuleCollider : ModBehaviour
{
    /// <summary>
    /// Typed view over the base Component field. The cast relies on SetupComponents having assigned
    /// a CapsuleCollider here.
    /// </summary>
    private CapsuleCollider m_capsuleCollider
    {
        get => (CapsuleCollider)Component;
        set => Component = value;
    }

    public override void SetupComponents()
    {
        m_capsuleCollider = gameObject.GetOrAddCollider<CapsuleCollider>(GetIndex, GetDisabledInEditor);
    }

    #region Inspector Members
    /// <summary>
    /// Even with these attributes on it, setting the property from code still changes the
    /// collider's trigger flag directly.
    /// </summary>
    [ModIgnore, ModHideInInspector]
    public bool isTrigger
    {
        get => m_capsuleCollider.isTrigger;
        set => m_capsuleCollider.isTrigger = value;
    }

    public Vector3 center
    {
        get => m_capsuleCollider.center;
        set => m_capsuleCollider.center = value;
    }

    public float radius
    {
        get => m_capsuleCollider.radius;
        set => m_capsuleCollider.radius = value;
    }

    public float height
    {
        get => m_capsuleCollider.height;
        set => m_capsuleCollider.height = value;
    }

    /// <summary>
    /// The values match CapsuleCollider's integer axis index, so the direction property casts
    /// directly. Setting ZAxis writes 2, and a stored 1 reads back as YAxis.
    /// </summary>
    public enum ModCapsuleDirection
    {
        XAxis = 0,
        YAxis = 1,
        ZAxis = 2,
    }

    public ModCapsuleDirection direction
    {
        get => (ModCapsuleDirection)m_capsuleCollider.direction;
        set => m_capsuleCollider.direction = (int)value;
    }
    #endregion
}

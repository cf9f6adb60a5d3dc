/*
 * Wraps a Unity CharacterController so its shape and movement tolerances can be edited and saved
 * as a mod component. SetupComponents fetches or adds the controller, stores it as the base
 * Component and then runs the base setup. After that, every property passes its value straight to
 * that controller, with no clamping or validation here.
 */
using UnityEngine;

[DisallowMultipleComponent]
[ModSerialized(typeof(CharacterController), "Character Controller", "\uF11B", false, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Default", PummelModTypeFlags.All, true)]
[ModCustomGizmo(typeof(ModCharacterControllerGizmo), isSettable: false)]
public class ModCharacterController : ModBehaviour
{
    /// <summary>
    /// Typed view over the base Component. The cast assumes SetupComponents has already stored a
    /// CharacterController.
    /// </summary>
    private CharacterController m_characterController
    {
        get => (CharacterController)Component;
        set => Component = value;
    }

    public override void SetupComponents()
    {
        m_characterController = gameObject.GetOrAddCollider<CharacterController>(GetIndex, GetDisabledInEditor);
        // Order matters: Component is assigned on the line above, so the base setup runs with the
        // controller already in place.
        base.SetupComponents();
    }

    #region Inspector Members
    /// <summary>
    /// Unity reads this limit in degrees. The wrapper forwards any value unchanged, including
    /// values outside Unity's usual range.
    /// </summary>
    public float slopeLimit
    {
        get => m_characterController.slopeLimit;
        set => m_characterController.slopeLimit = value;
    }

    public float stepOffset
    {
        get => m_characterController.stepOffset;
        set => m_characterController.stepOffset = value;
    }

    public float skinWidth
    {
        get => m_characterController.skinWidth;
        set => m_characterController.skinWidth = value;
    }

    public float minMoveDistance
    {
        get => m_characterController.minMoveDistance;
        set => m_characterController.minMoveDistance = value;
    }

    public Vector3 center
    {
        get => m_characterController.center;
        set => m_characterController.center = value;
    }

    public float radius
    {
        get => m_characterController.radius;
        set => m_characterController.radius = value;
    }

    public float height
    {
        get => m_characterController.height;
        set => m_characterController.height = value;
    }
    #endregion
}

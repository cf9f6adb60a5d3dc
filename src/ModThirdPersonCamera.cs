/*
 * Wraps a ThirdPersonCamera behaviour as a serialized mod component. SetupComponents gets or adds
 * the camera through GetOrAddBehaviour, stores it as the shared Component, then runs the base
 * setup.
 */
using ModSystem;
using UnityEngine;

[ModSerialized(typeof(ThirdPersonCamera), "Third Person Camera", "\uF03D",
    false, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Default",
    PummelModTypeFlags.All, true)]
public class ModThirdPersonCamera : ModBehaviour
{
    private ThirdPersonCamera m_thirdPersonCamera
    {
        get => (ThirdPersonCamera) Component;
        set => Component = value;
    }
    
    public override void SetupComponents()
    {
        m_thirdPersonCamera = gameObject.GetOrAddBehaviour<ThirdPersonCamera>(GetIndex, WorkshopController.CurrentActiveMod.IsEditor || !enabled);
        base.SetupComponents();
    }
}

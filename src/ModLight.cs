/*
 * Serializes a Unity Light as a mod component. SetupComponents gets or adds the Light, forces
 * bounce lighting to zero and applies a fixed culling mask. It then runs the base setup with a
 * sphere-shaped clickable collider. SetState and the post-duplicate hook keep the Light's enabled
 * flag and its reference in step with this behaviour.
 */
using UnityEngine;

[ModWikiPageURL("https://workshop.gamemods.example/wiki/Light_Component")]
[DisallowMultipleComponent]
[ModSerialized(typeof(Light), "Light", "\uF0EB", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Yellow, "Rendering", PummelModTypeFlags.All, true)]
[ModCustomInspector(typeof(ModLightInspector))]
[ModCustomGizmo(typeof(ModLightGizmo), isSettable: false)]
[ModQuadGizmo(0)]
public class ModLight : ModBehaviour
{
    private Light m_light
    {
        get => (Light)Component;
        set => Component = value;
    }

    protected override void SetState(bool state)
    {
        // The base state changes first. The null check covers calls made before SetupComponents
        // has stored a Light, in which case only the base state is updated.
        base.SetState(state);

        if (m_light != null)
            m_light.enabled = state;
    }

    private void OnPostDuplicate()
    {
        // Re-running setup after duplication binds Component to the Light on this object and
        // reapplies the forced bounce and culling settings.
        SetupComponents();
    }

    public override void SetupComponents()
    {
        // The disabled argument follows this behaviour's own enabled flag, not whether the editor
        // is active.
        m_light = gameObject.GetOrAddBehaviour<Light>(GetIndex, !enabled);
        m_light.bounceIntensity = 0; // Causes lag in the mod editor if anything other than 0
        // This runs on every setup, so any other culling mask on the Light is overwritten each
        // time.
        m_light.cullingMask = 2147221503;

        base.SetupComponents(ModClickableColliderType.Sphere);
    }

    #region Inspector Members
    public LightType type
    {
        get => m_light.type;
        set => m_light.type = value;
    }

    public Color color
    {
        get => m_light.color;
        set => m_light.color = value;
    }

    public float range
    {
        get => m_light.range;
        set => m_light.range = value;
    }

    public float intensity
    {
        get => m_light.intensity;
        set => m_light.intensity = value;
    }

    public float spotAngle
    {
        get => m_light.spotAngle;
        set => m_light.spotAngle = value;
    }

    public LightShadows shadows
    {
        get => m_light.shadows;
        set => m_light.shadows = value;
    }
    #endregion
}

/*
 * Wraps a SphereCollider for mods and forwards its center and radius. It also forwards isTrigger,
 * which is marked ModIgnore and ModHideInInspector.
 */
using UnityEngine;

[ModSerialized(typeof(SphereCollider), "Sphere Collider", "\uF5ED", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Green, "Physics", PummelModTypeFlags.All, true)]
[ModWikiPageURL("https://wiki.example/wiki/Sphere_Collider_Component")]
[ModCustomGizmo(typeof(ModSphereColliderGizmo), false, true)]
public class ModSphereCollider : ModBehaviour
{
    private SphereCollider m_sphereCollider { get { return (SphereCollider)Component; } set { Component = value; } }

    public override void SetupComponents()
    {
        // A SphereCollider already on the object at the GetIndex slot is reused rather than a
        // second one being added.
        m_sphereCollider = gameObject.GetOrAddCollider<SphereCollider>(GetIndex, GetDisabledInEditor);
    }

    [ModIgnore, ModHideInInspector]
    public bool isTrigger
    {
        get => m_sphereCollider.isTrigger;
        set => m_sphereCollider.isTrigger = value;
    }

    public Vector3 center
    {
        get => m_sphereCollider.center;
        set => m_sphereCollider.center = value;
    }

    /// <summary>
    /// Radius and center are forwarded unchanged, so they keep the collider's own local-space
    /// meaning.
    /// </summary>
    public float radius
    {
        get => m_sphereCollider.radius;
        set => m_sphereCollider.radius = value;
    }
}

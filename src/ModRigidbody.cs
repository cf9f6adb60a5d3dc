/*
 * Wraps a Unity Rigidbody as a mod component and forwards its physics settings to the body.
 * Whenever the active mod is in editor mode, the body is kept kinematic. The kinematic value
 * chosen in the editor is stored separately in mod_isKinematic.
 */
using UnityEngine;
[ModSerialized(typeof(Rigidbody), "RigidBody", "\uF1B3", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Green, "Physics", PummelModTypeFlags.All, true, modTypeFlags = PummelModTypeFlags.None)]
[DisallowMultipleComponent]
public class ModRigidbody : ModBehaviour
{
    private Rigidbody m_body { get { return (Rigidbody)Component; } set { Component = value; } }

    /// <summary>
    /// Only the isKinematic setter writes this, and only outside runtime, so it keeps the
    /// editor-chosen value while the body itself stays kinematic.
    /// </summary>
    public bool mod_isKinematic;

    protected override void SetState(bool state)
    {
        base.SetState(state);

        if (m_body != null)
        {
            m_body.isKinematic = true;
        }

    }

    private void OnPostDuplicate()
    {
        SetupComponents();
    }

    public override void SetupComponents()
    {
        // Reuses the Rigidbody already at this component's index or adds one, then forces it
        // kinematic in editor mode before base setup runs.
        m_body = gameObject.GetOrAddComponent<Rigidbody>(GetIndex);

        if (WorkshopController.CurrentActiveMod.IsEditor)
        {
            m_body.isKinematic = true;
        }
        base.SetupComponents();
    }

    public float mass
    {
        get => m_body.mass;
        set => m_body.mass = value;
    }

    public float drag
    {
        get => m_body.drag;
        set => m_body.drag = value;
    }

    public float angularDrag
    {
        get => m_body.angularDrag;
        set => m_body.angularDrag = value;
    }

    public bool isKinematic
    {
        get
        {
            return mod_isKinematic;
        }
        set
        {
            // At runtime the value goes straight to the body and mod_isKinematic is left
            // unchanged, so the getter keeps returning the value last set outside runtime.
            if (WorkshopController.CurrentActiveMod.IsRunTime)
            {
                m_body.isKinematic = value;
                return;
            }
            else
            {
                mod_isKinematic = value;
                m_body.isKinematic = true;
            }

        }
    }

    public RigidbodyInterpolation interpolation
    {
        get => m_body.interpolation;
        set => m_body.interpolation = value;
    }

    public CollisionDetectionMode collisionDetection
    {
        get => m_body.collisionDetectionMode;
        set => m_body.collisionDetectionMode = value;
    }

    public RigidbodyConstraints rigidbodyConstraints
    {
        get => m_body.constraints;
        set => m_body.constraints = value;
    }
}

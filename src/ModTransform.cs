using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.example/wiki/Transform_Component")]
[ModSerialized(typeof(Transform), "Transform", "\uF3C5", false, ModBehaviourLoadPriority.ModTransform, 
    ComponentIconColor.Red, "Default", 
    PummelModTypeFlags.All, true)]
public class ModTransform : ModBehaviour
{
    public static readonly float maxPosition = 1000f;
    public static readonly float maxRotation = 3600f;
    public static readonly float minScale = 0.001F;
    public static readonly float maxScale = 1000F;

    public static event Action<GameObject> OnMarkedForDestroy;

    private bool m_isDestroyed = false;

    public void MarkAsDestroyed()
    {
        m_isDestroyed = true;
        OnMarkedForDestroy?.Invoke(gameObject);
    }

    public bool IsDestroyed()
    {
        return m_isDestroyed;
    }

    private Transform m_transform {
        get => (Transform) Component;
        set => Component = value;
    }
    
    public override void SetupComponents()
    {
        m_transform = base.gameObject.transform;
    }

    protected override void Awake()
    {
        SetHint();
    }

    public void OnTransformParentChanged()
    {
        SetHint();
    }

    public Vector3 position
    {
        get { return transform.localPosition; }
        set
        {
            transform.localPosition = value;
            //Needed to keep world position constrained, when we set the world position -> local transform could exceed the bounds
            WorldPosition = WorldPosition;
        }
    }

    Vector3 m_rotationHint;
    public Vector3 rotation
    {
        get { return m_rotationHint; }
        set
        {
            value.x = Mathf.Clamp(value.x, -maxRotation, maxRotation);
            value.y = Mathf.Clamp(value.y, -maxRotation, maxRotation);
            value.z = Mathf.Clamp(value.z, -maxRotation, maxRotation);

            transform.localEulerAngles = m_rotationHint = value;
        }
    }

    public Vector3 scale
    {
        get { return transform.localScale; }
        set
        {
            value.x = Mathf.Clamp(value.x, minScale, maxScale);
            value.y = Mathf.Clamp(value.y, minScale, maxScale);
            value.z = Mathf.Clamp(value.z, minScale, maxScale);
            transform.localScale = value;
        }
    }

    [ModIgnore]
    public Vector3 worldRotation
    {
        get { return transform.rotation.eulerAngles; }
        set
        {
            transform.eulerAngles = value;
            SetHint(); //Hint is local to parent, so it needs to be updated
        }
    }

    [ModIgnore]
    public Vector3 WorldPosition
    {
        get { return transform.position; }
        set
        {
            transform.position = ClampWorldPosition(value);
        }
    }

    public Vector3 ClampWorldPosition(Vector3 pos)
    {
        pos.x = Mathf.Clamp(pos.x, -maxPosition, maxPosition);
        pos.y = Mathf.Clamp(pos.y, -maxPosition, maxPosition);
        pos.z = Mathf.Clamp(pos.z, -maxPosition, maxPosition);
        return pos;
    }

    public void SetHint()
    {
        m_rotationHint = transform.localEulerAngles;
    }

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        transform.SetParent(p, worldPositionStays);
    }

    public void SetTRS(Transform t, bool local = false)
    {
        if (local)
            SetTRS(t.localPosition, t.localRotation.eulerAngles, t.localScale, local);
        else
            SetTRS(t.position, t.rotation.eulerAngles, t.lossyScale, local);
    }

    public void SetTRS(Vector3 p, Vector3 r, Vector3 s, bool local)
    {
        if (local)
        {
            transform.localPosition = p;
            transform.localRotation = Quaternion.Euler(r);
            transform.localScale = s;
        }
        else
        {
            transform.position = p;
            transform.rotation = Quaternion.Euler(r);
            transform.localScale = s;
        }
        SetHint();
    }
}

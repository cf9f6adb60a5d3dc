using UnityEngine;

/// <summary>
/// The portal a player appears through: opened at a place facing a direction, optionally clipping
/// the object that comes through it, and closed again with Release.
/// </summary>
public class PortalEffect : MonoBehaviour
{
    /// <summary>Resources key of the portal prefab.</summary>
    public const string PrefabKey = "FX/PortalEffect";

    /// <summary>Seconds the portal takes to close.</summary>
    public float closeTime = 0.5f;

    private bool m_released;

    public bool Released => m_released;

    /// <summary>
    /// Opens a portal at position facing direction. With clip, the part of clipTarget beyond the
    /// portal is hidden while the portal is open.
    /// </summary>
    public static PortalEffect Spawn(Vector3 position, Vector3 direction, PortalOrientation orientation, GameObject clipTarget, bool clip)
    {
        Quaternion rotation = orientation == PortalOrientation.Horizontal
            ? Quaternion.FromToRotation(Vector3.up, -direction)
            : Quaternion.LookRotation(direction, Vector3.up);
        GameObject portalObject = Instantiate(Resources.Load<GameObject>(PrefabKey), position, rotation);
        PortalEffect portal = portalObject.GetComponent<PortalEffect>();
        if (clip)
        {
            ClipShapeSource clipShape = portalObject.AddComponent<ClipShapeSource>();
            clipShape.target = clipTarget;
            clipShape.clipDirection = -direction;
        }
        return portal;
    }

    /// <summary>
    /// Closes the portal; with destroy it is removed once closed.
    /// </summary>
    public void Release(bool destroy)
    {
        if (m_released)
        {
            return;
        }
        m_released = true;
        if (destroy)
        {
            Destroy(gameObject, closeTime);
        }
    }
}

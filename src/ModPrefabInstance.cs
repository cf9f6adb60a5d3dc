/*
 * Places a live copy of a chosen prefab asset under this object and keeps it in step with the
 * prefab reference. The reference is held both as an object and as a GUID, and the getters resolve
 * each from the other through WorkshopController. Outside play mode, the setter rebuilds the copy
 * when the reference changes. UpdatePrefab destroys any old copy and instantiates a new one, then
 * runs GUID updates on it, restores child positions and removes ModPrefab and OutlineSource
 * components. Finally it runs each contained mod behaviour's load steps, and OnFinishedLoad and
 * ForceUpdate also trigger this rebuild.
 */
using Pummel;
using UnityEngine;

[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.gamewiki.example/wiki/Prefab_Instance_Component")]
[ModSerialized(typeof(ModPrefabInstance), "Prefab Instance", "\uF1B3", true, ModBehaviourLoadPriority.ModPrefabInstance, ComponentIconColor.Blue, "Gameplay", PummelModTypeFlags.All, false)]
[ModCustomInspector(typeof(ModPrefabInstanceInspector))]
public class ModPrefabInstance : ModBehaviour
{
    /// <summary>
    /// The resolved asset. Only m_prefabReferenceGuid is serialized, so after loading this field is
    /// filled from the GUID by the getter.
    /// </summary>
    private PummelPrefab m_prefabReference;
    [SerializeField] SerializableGuid m_prefabReferenceGuid = SerializableGuid.Empty;
    /// <summary>
    /// Serialized so that the current copy can be found and destroyed on the next rebuild.
    /// </summary>
    [SerializeField] private GameObject m_instantiatedObject;

    /// <summary>
    /// Set by ForceUpdate so the setter runs even when the same reference is assigned. The setter
    /// clears it again.
    /// </summary>
    private bool m_forceUpdate = false;

    public PummelPrefab PrefabReference
    {
        get => m_prefabReference = WorkshopController.Instance.GetWrappedAsset(m_prefabReference, m_prefabReferenceGuid);
        set
        {
            if (m_prefabReference != value || m_forceUpdate)
            {
                m_prefabReference = value;
                m_forceUpdate = false;

                if (!IsPlayMode)
                    UpdatePrefab();

                // While a load is setting the property, the serialized GUID is kept as it is
                // instead of being rewritten from the reference.
                if (!SettingPropertyFromLoad)
                    m_prefabReferenceGuid = (m_prefabReference == null) ? SerializableGuid.Empty : m_prefabReference.guid;
            }

            // This runs whether or not the reference changed, so a null assignment always shows
            // the missing label.
            if (m_prefabReference == null)
                m_extraDetailsText = "(Missing Prefab!)";
        }
    }

    public SerializableGuid PrefabGUID
    {
        get => m_prefabReferenceGuid = WorkshopController.Instance.SetWrappedAsset(m_prefabReference);
        set => m_prefabReferenceGuid = value;
    }

    public override void OnFinishedLoad()
    {
        base.OnFinishedLoad();
        UpdatePrefab();
    }

    /// <summary>
    /// Copies each local position from the source hierarchy onto the copy depth-first, matching
    /// children by index. It relies on both trees having the same child layout.
    /// </summary>
    private void PositionChildren(Transform correct, Transform copy)
    {
        for (int i = 0; i < copy.childCount; i++)
            PositionChildren(correct.GetChild(i), copy.GetChild(i));

        copy.localPosition = correct.localPosition;
    }

    public void UpdatePrefab()
    {
        // Unity's Destroy takes effect at the end of the frame, so the old copy briefly exists
        // alongside the new one.
        if (m_instantiatedObject != null)
            Destroy(m_instantiatedObject);

        if (m_prefabReference != null && m_prefabReference.PrefabObject != null)
        {
            if (m_prefabReference.PrefabObject != null)
                m_extraDetailsText = "(" + m_prefabReference.UIName + ")";

            m_instantiatedObject = Instantiate(m_prefabReference.PrefabObject, transform);

            // The three GUID steps run on the new copy in this order, with the mapping taken
            // between the source prefab and the copy, before any behaviour in it is set up.
            PummelPrefabReferenceUpdater.AssignNewGUIDsToComponents(m_instantiatedObject.transform);
            PummelPrefabReferenceUpdater.GetGUIDMappingBetweenOldAndNewObjects(m_prefabReference.PrefabObject.transform, m_instantiatedObject.transform);
            PummelPrefabReferenceUpdater.UpdateActionSelfReferences(m_instantiatedObject.transform);

            PositionChildren(m_prefabReference.PrefabObject.transform, m_instantiatedObject.transform);

            m_instantiatedObject.SetActive(m_prefabReference.isEnabled);

            // The copy is reset to zero position and rotation and unit scale relative to this
            // object, so it sits exactly where this component is.
            ModTransform modTransform = m_instantiatedObject.GetOrAddComponent<ModTransform>(0);
            modTransform.SetParent(transform, false);
            modTransform.SetTRS(Vector3.zero, Vector3.zero, Vector3.one, true);

            CleanPrefab(m_instantiatedObject);

            // Includes inactive children and calls the same three steps a load would, in the same
            // order, so each behaviour in the copy initialises itself.
            foreach (var behaviour in m_instantiatedObject.GetComponentsInChildren<ModBehaviour>(true))
            {
                behaviour.SetupComponents();
                behaviour.OnAfterDeserialize();
                behaviour.OnFinishedLoad();
            }
        }
    }

    /// <summary>
    /// Removes ModPrefab only from the copy's root, but removes OutlineSource from the whole
    /// hierarchy, inactive children included.
    /// </summary>
    private void CleanPrefab(GameObject g)
    {
        var uniqueComponent = g.GetComponent<ModPrefab>();
        if (uniqueComponent != null)
            Destroy(uniqueComponent);

        var outlineComponents = g.GetComponentsInChildren<OutlineSource>(true);
        for (int i = 0; i < outlineComponents.Length; i++)
        {
            if (outlineComponents[i] != null)
                Destroy(outlineComponents[i]);
        }
    }

    /// <summary>
    /// Force a new update of the prefab.
    /// </summary>
    public void ForceUpdate(PummelPrefab newPrefab)
    {
        m_forceUpdate = true;
        PrefabReference = newPrefab;
    }

    /// <summary>
    /// Update the prefab when the component is duplicated
    /// </summary>
    private void OnPostDuplicate()
    {
        // Assigning the same reference would be skipped by the setter's change check, so
        // ForceUpdate is used to rebuild the copy for the duplicate.
        ForceUpdate(PrefabReference);
    }
}

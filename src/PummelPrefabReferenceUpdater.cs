/*
 * Gives the ModBehaviours of a copied hierarchy new guids and retargets actions in their triggers
 * from old guids to new ones. The two static dictionaries are shared state.
 * AssignAndRecordNewGUIDsToComponents or GetGUIDMappingBetweenOldAndNewObjects fills them, mapping
 * each original guid to a new guid and to the Unity object an action target should hold.
 * UpdateActionSelfReferences must run afterwards to apply them. Both filling methods clear the
 * maps first, so only the most recent mapping is applied.
 */
using System.Collections.Generic;
using UnityEngine;
using ModSystem.Logic;

public static class PummelPrefabReferenceUpdater
{
    /// <summary>
    /// Maps each original guid to its replacement guid. Its keys also decide whether a target gets
    /// updated.
    /// </summary>
    private static readonly Dictionary<SerializableGuid, SerializableGuid> m_originalToNewGUIDMapping = new Dictionary<SerializableGuid, SerializableGuid>();
    /// <summary>
    /// Maps each original guid to the object an action target should hold afterwards: the Transform
    /// for a ModTransform, the wrapped Component for a ModAudioSource, and the behaviour itself
    /// otherwise. This mirrors the target kinds handled in UpdateActionTargetRefrencesInTrigger.
    /// </summary>
    private static readonly Dictionary<SerializableGuid, Component> m_originalGUIDToNewBehaviourMapping = new Dictionary<SerializableGuid, Component>();

    /// <summary>
    /// Includes inactive children. Dictionary.Add throws if two behaviours share a guid, which
    /// leaves the maps partly filled.
    /// </summary>
    public static void AssignAndRecordNewGUIDsToComponents(Transform root)
    {
        m_originalToNewGUIDMapping.Clear();
        m_originalGUIDToNewBehaviourMapping.Clear();
        foreach (ModBehaviour behaviour in root.GetComponentsInChildren<ModBehaviour>(true))
        {
            //record the original GUID
            if ((behaviour) is ModTransform)
                m_originalGUIDToNewBehaviourMapping.Add(behaviour.guid, ((ModBehaviour)behaviour).transform);
            else if ((behaviour) is ModAudioSource)
                m_originalGUIDToNewBehaviourMapping.Add(behaviour.guid, ((ModAudioSource)behaviour).Component);
            else
                m_originalGUIDToNewBehaviourMapping.Add(behaviour.guid, behaviour);
            // Assign new GUID
            SerializableGuid newGUID = SerializableGuid.NewGuid();
            // The mapping is recorded under the old guid before the behaviour receives the new
            // one.
            m_originalToNewGUIDMapping.Add(behaviour.guid, newGUID);
            behaviour.guid = newGUID;
        }
    }

    /// <summary>
    /// Assigns fresh guids without recording anything. A later UpdateActionSelfReferences therefore
    /// uses whatever mapping was last recorded.
    /// </summary>
    public static void AssignNewGUIDsToComponents(Transform root)
    {
        foreach (ModBehaviour behaviour in root.GetComponentsInChildren<ModBehaviour>(true))
        {
            // Assign new GUID
            behaviour.guid = SerializableGuid.NewGuid();
        }
    }

    /// <summary>
    /// Pairs behaviours by index and relies on both hierarchies yielding their ModBehaviours in the
    /// same order. Guids on both sides are left as they are. A length mismatch logs an error and
    /// leaves both maps empty.
    /// </summary>
    public static void GetGUIDMappingBetweenOldAndNewObjects(Transform oldObject, Transform newObject)
    {
        m_originalToNewGUIDMapping.Clear();
        m_originalGUIDToNewBehaviourMapping.Clear();
        ModBehaviour[] oldBehaviours = oldObject.GetComponentsInChildren<ModBehaviour>(true);
        ModBehaviour[] newBehaviours = newObject.GetComponentsInChildren<ModBehaviour>(true);
        if (oldBehaviours.Length != newBehaviours.Length)
        {
            Debug.LogError("This really shouldn't happen!!!");
            return;
        }
        for (int i = 0; i < oldBehaviours.Length; i++)
        {
            m_originalToNewGUIDMapping.Add(oldBehaviours[i].guid, newBehaviours[i].guid);
            if (newBehaviours[i] is ModTransform)
                m_originalGUIDToNewBehaviourMapping.Add(oldBehaviours[i].guid, newBehaviours[i].transform);
            else if (newBehaviours[i] is ModAudioSource)
                m_originalGUIDToNewBehaviourMapping.Add(oldBehaviours[i].guid, ((ModAudioSource)newBehaviours[i]).Component);
            else
                m_originalGUIDToNewBehaviourMapping.Add(oldBehaviours[i].guid, newBehaviours[i]);
        }
    }

    /// <summary>
    /// Walks every ModBehaviour, including inactive ones, and passes each trigger of the listed
    /// kinds on for updating. The first matching case wins, and other behaviour types are skipped.
    /// </summary>
    public static void UpdateActionSelfReferences(Transform root)
    {
        foreach (ModBehaviour behaviour in root.GetComponentsInChildren<ModBehaviour>(true))
        {
            switch (behaviour)
            {
                case ModLogic modLogic:
                    foreach (ModLogicTrigger trigger in modLogic.Triggers)
                        UpdateActionTargetRefrencesInTrigger(trigger);
                    break;
                case ModBoardSpaceEvent boardSpaceEvent:
                    UpdateActionTargetRefrencesInTrigger(boardSpaceEvent.OnEnterTrigger);
                    UpdateActionTargetRefrencesInTrigger(boardSpaceEvent.OnPassTrigger);
                    break;
                case ModTrigger modTrigger:
                    UpdateActionTargetRefrencesInTrigger(modTrigger.OnHitActions);
                    UpdateActionTargetRefrencesInTrigger(modTrigger.OnEnterActions);
                    UpdateActionTargetRefrencesInTrigger(modTrigger.OnExitActions);
                    UpdateActionTargetRefrencesInTrigger(modTrigger.OnStayActions);
                    break;
                case ModFireWeapon modFireWeapon:
                    UpdateActionTargetRefrencesInTrigger(modFireWeapon.WeaponHitTrigger);
                    break;
                case ModItem modItem:
                    UpdateActionTargetRefrencesInTrigger(modItem.OnPickupTrigger);
                    UpdateActionTargetRefrencesInTrigger(modItem.OnUseTrigger);
                    UpdateActionTargetRefrencesInTrigger(modItem.OnDropTrigger);
                    UpdateActionTargetRefrencesInTrigger(modItem.OnWhileHeldTrigger);
                    break;
            }
        }
    }

    /// <summary>
    /// Only TargetAction targets are considered. A ModBehaviour target is used as is, and a
    /// Transform is resolved to its ModTransform. An AudioSource is resolved to the ModAudioSource
    /// on the same object whose Component is that source, since one object may carry several.
    /// </summary>
    private static void UpdateActionTargetRefrencesInTrigger(ModLogicTrigger trigger)
    {
        foreach (ModAction action in trigger.Actions)
        {
            if (action is TargetAction targetAction)
            {
                for (int i = 0; i < targetAction.Targets.Length; i++)
                {
                    var target = targetAction.Targets[i];

                    switch (target)
                    {
                        case ModBehaviour modBehaviour:
                            TryUpdatingTargetReference(targetAction, modBehaviour);
                            break;
                        case Transform t:
                            TryUpdatingTargetReference(targetAction, t.GetComponent<ModTransform>());
                            break;
                        case AudioSource source:
                            foreach (var audioSource in source.GetComponents<ModAudioSource>())
                            {
                                if (audioSource.Component == target) 
                                    TryUpdatingTargetReference(targetAction, audioSource);
                            }
                            break;
                    }
                }
            }
        }

    }
    /// <summary>
    /// Targets whose guid was not recorded as an original guid are left unchanged.
    /// </summary>
    private static void TryUpdatingTargetReference(TargetAction targetAction, ModBehaviour modBehaviour)
    {
        if (m_originalToNewGUIDMapping.ContainsKey(modBehaviour.guid))
        {
            // Update the target action to use the new GUID and reference
            targetAction.UpdateTargetReference(modBehaviour.guid, m_originalToNewGUIDMapping[modBehaviour.guid], m_originalGUIDToNewBehaviourMapping[modBehaviour.guid]);
        }
    }
}

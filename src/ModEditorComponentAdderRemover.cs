/*
 * Adds and removes components on editor objects, raising OnAddComponent or OnRemoveComponent with
 * the affected GameObject. It also decides whether a reflected component type may be added to the
 * current selection. SetupComponentAddabilityCheck must run whenever the selection changes,
 * because it fills the static sets that PerformChecksForComponentAddability then tests against its
 * rules. The check returns a flag and a newline-joined list of every rule that failed, so one type
 * can collect several reasons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModEditorComponentAdderRemover
{
    public static Action<GameObject> OnAddComponent;
    public static Action<GameObject> OnRemoveComponent;

    public static Component AddComponentToGameObject( GameObject go, Type componentType )
    {
        Component result = go.AddComponent( componentType );
        OnAddComponent?.Invoke( go );
        return result;
    }

    public static void RemoveComponentFromGameObject( Component component )
    {
        // A type whose reflected data says it doesn't support children takes the child GameObjects
        // down with it. Children are destroyed from the last index to the first.
        if ( !ModReflectionSystem.GetType( component.GetType() ).supportsChildren )
            for ( var i = component.transform.childCount - 1; i >= 0; i-- )
                UnityEngine.Object.Destroy( component.transform.GetChild( i ).gameObject );

        // Unity defers Destroy to the end of the frame, so the component still exists when the
        // removal callback runs.
        UnityEngine.Object.Destroy( component );
        OnRemoveComponent?.Invoke( component.gameObject );
    }

    /// <summary>
    /// These fields are filled by SetupComponentAddabilityCheck. They record whether any selected
    /// object has children, every component type present, each such type's base type, and the
    /// present reflected types that don't support children.
    /// </summary>
    static bool                               m_selectedObjectsContainChildren = false;
    private static readonly HashSet<Type>     m_selectionContainsComponents = new HashSet<Type>();
    private static readonly HashSet<Type>     m_selectionContainsBaseTypeComponents = new HashSet<Type>();
    private static readonly HashSet<ModReflectedType> m_existingNonChildSupportingComponents = new HashSet<ModReflectedType>();

    public static void SetupComponentAddabilityCheck( List<GameObject> selectedGameObjects )
    {
        m_selectedObjectsContainChildren = false;

        foreach ( GameObject go in selectedGameObjects )
        {
            if ( go.transform.childCount > 0 )
            {
                m_selectedObjectsContainChildren = true;
                break;
            }
        }

        CheckSelectionContainsComponent( selectedGameObjects );
    }

    /// <summary>
    /// The sets are cleared before refilling, so they reflect only the latest selection. Because
    /// they merge all selected objects, a component on any one of them affects the check for all.
    /// </summary>
    static void CheckSelectionContainsComponent( List<GameObject> selectedGameObjects )
    {
        m_selectionContainsComponents.Clear();
        m_selectionContainsBaseTypeComponents.Clear();
        m_existingNonChildSupportingComponents.Clear();

        foreach ( GameObject go in selectedGameObjects )
        {
            var components = go.GetComponents<Component>();

            foreach ( Component comp in components )
            {
                Type compType = comp.GetType();
                m_selectionContainsComponents.Add( compType );
                m_selectionContainsBaseTypeComponents.Add( compType.BaseType );
                
                ModReflectedType reflectedType = ModReflectionSystem.GetType(compType);
                
                if(reflectedType != null && !reflectedType.supportsChildren)
                    m_existingNonChildSupportingComponents.Add(reflectedType);
            }
        }
    }


    /// <summary>
    /// The first element is true whenever at least one rule adds a reason, and false with an empty
    /// string when every rule passes. A null type returns (true, "").
    /// </summary>
    public static (bool, string) PerformChecksForComponentAddability( ModReflectedType type )
    {
        bool   canAdd = false;
        string reason = "";

        if ( type == null ) return (true, "");

        if ( !type.supportsChildren && m_selectedObjectsContainChildren )
        {
            canAdd = true;
            reason = AddReason(reason, type.uiName + " component can only be added when the selected gameobject has no child gameobjects.");
        }

        if ( type.systemType == typeof( ModBoardSpaceEvent ) && !EditorSystem.Instance.IsEditingPrefab )
        {
            canAdd = true;
            reason = AddReason(reason, "The " + type.uiName + " component can only be used inside of a prefab to create a custom board space. It cannot be placed on a non-custom board space." );
        }

        if ( EditorSystem.Instance.IsEditingPrefab )
        {
            if ( type.systemType == typeof( ModPrefabInstance ) || type.systemType == typeof( ModBoardSpace ) )
            {
                canAdd = true;
                reason = AddReason(reason, type.uiName + " component can not be used inside a prefab.");
            }
        }

        // A prefab instance needs an otherwise bare selection: exactly two component types
        // including Transform, or both RectTransform and ModTransform present. For example,
        // {Transform, MeshFilter, MeshRenderer} has three types and no RectTransform, so both
        // clauses hold and the reason is added.
        if ( type.systemType == typeof( ModPrefabInstance ) )
        {
            if ( (m_selectionContainsComponents.Count != 2 || !m_selectionContainsComponents.Contains( typeof( Transform ) )) 
                 && (!m_selectionContainsComponents.Contains(typeof(RectTransform)) || !m_selectionContainsComponents.Contains(typeof(ModTransform))) )
            {
                canAdd = true;
                reason = AddReason(reason, type.uiName + " component can only be added when the selected gameobject has no other components.");
            }
        }
        else
        {
            if ( type.disallowMultipleComponent && m_selectionContainsComponents.Contains( type.systemType ) )
            {
                canAdd = true;
                reason = AddReason(reason, "Gameobjects can only support a single " + type.uiName + " component.");
            }
            else if(!type.supportsChildren)
            {
                foreach(ModReflectedType t in m_existingNonChildSupportingComponents)
                {
                    if(t != type)
                    {
                        canAdd = true;
                        reason = AddReason(reason, type.uiName + " cannot be added to a gameobject containing a " + t.uiName + " component.");
                    }
                }
            }
            

            // The new type's direct base class is compared with the base classes of components
            // already present. When the flag is set, two types sharing a base therefore conflict.
            if ( type.baseClassDisallowMultipleComponents && m_selectionContainsBaseTypeComponents.Contains( type.systemType.BaseType ) )
            {
                canAdd = true;
                reason = AddReason(reason, string.Format( "Another component on the selected object(s) conflicts with the {0} component. Cannot add multiple components with {1} base.", type.uiName, type.systemType.BaseType ));
            }
        }
        
        // Mover and Simple Animator exclude each other, whichever one is added second. This check
        // runs for prefab instances as well as other types.
        if(type.systemType == typeof( ModMover ) && m_selectionContainsComponents.Contains( typeof( ModSimpleAnimator ) ) )
        {
            canAdd = true;
            reason = AddReason(reason, "A " + type.uiName + " component cannot be added to a gameobject that contains a Simple Animator component.");
        }
        else if(type.systemType == typeof( ModSimpleAnimator ) && m_selectionContainsComponents.Contains( typeof( ModMover ) ) )
        {
            canAdd = true;
            reason = AddReason(reason, "A " + type.uiName + " component cannot be added to a gameobject that contains a Mover component.");
        }

        return (canAdd, reason);
    }

    /// <summary>
    /// The first reason is returned unchanged; each later one goes on its own line, so "A" then "B"
    /// yields the two on separate lines.
    /// </summary>
    static string AddReason(string reason, string newReason)
    {
        if (!string.IsNullOrEmpty(reason))
            return reason + "\n" + newReason;

        return newReason;
    }
}

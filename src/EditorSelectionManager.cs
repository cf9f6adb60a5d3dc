/*
 * Tracks the editor's current selection, which covers scene objects, gizmos, a single mod asset
 * and a mod-settings flag, and raises events as objects and assets enter or leave it. Adding an
 * object drops a clean asset and the settings flag, and selecting an asset clears objects and
 * gizmos. Before any object is stored or looked up, it is mapped to its outermost hidden-children
 * ancestor by GetPrefabRoot. For the asset, a serialized snapshot taken at selection is compared
 * byte for byte with a fresh serialization to detect unsaved changes, which blocks normal
 * deselection and can be reverted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using Rewired;
using UnityEngine;

public class EditorSelectionManager
{
    public System.Action<GameObject> OnDeselectObject;
    public System.Action<GameObject> OnSelectObject;
    public System.Action<ModAssetExternal> OnDeselectAsset;
    public System.Action<ModAssetExternal> OnSelectAsset;
    public System.Action OnAttemptedToDeselectDirtyAsset;
    
    private List<GameObject> m_curSelectedObjects = new List<GameObject>();
    private List<ModEditorGizmo> m_curSelectedGizmos = new List<ModEditorGizmo>();
    public List<GameObject> SelectedObjects => m_curSelectedObjects;
    
    private bool m_modSettingsSelected = false;
    
    private ModAssetExternal m_selectedAsset = null;
    /// <summary>
    /// Snapshot of the selected asset's Serialize() output. It is the clean baseline for the dirty
    /// check, and is decoded as UTF-8 JSON when reverting.
    /// </summary>
    private byte[] m_selectedAssetNonDirtySerializedState = null;
    
    /// <summary>
    /// Checked only by AddSelectedGizmo and AddSelectedObject. While locked, the Set* methods still
    /// clear the current selection and then add nothing, and removals still work.
    /// </summary>
    public bool m_selectionDisabled = false;
    
    public void LockSelection(bool b)
    {
        m_selectionDisabled = b;
    }
    
    #region Gizmos
    /// <summary>
    /// With multiSelect, a click toggles this gizmo in or out of the selection. Without it, the
    /// whole selection, objects included, is replaced by this gizmo.
    /// </summary>
    public void HandleGizmoSelection(ModEditorGizmo gizmo, bool multiSelect = false)
    {
        if (!multiSelect)
        {
            SetSelectedGizmo(gizmo);
            return;
        }
        
        if (IsSelected(gizmo))
        {
            DeselectGizmo(gizmo);
            return;
        }
        AddSelectedGizmo(gizmo);
    }
    
    public void SetSelectedGizmo(ModEditorGizmo newGizmo)
    {
        DeselectAllObjectsAndGizmos();
        AddSelectedGizmo(newGizmo);
    }

    public void AddSelectedGizmo(ModEditorGizmo gizmo)
    {
        if (gizmo == null || IsSelected(gizmo) || m_selectionDisabled)
            return;
        
        m_curSelectedGizmos.Add(gizmo);
        
        gizmo.OnGizmoSelected?.Invoke();
    }

    public void DeselectGizmo(ModEditorGizmo gizmo)
    {
        if (!m_curSelectedGizmos.Contains(gizmo))
            return;
        
        m_curSelectedGizmos.Remove(gizmo);
        
        gizmo.OnGizmoDeselected?.Invoke();
    }

    public void DeselectAllGizmos()
    {
        // Handlers run by DeselectGizmo may change the list, so the bounds check skips indices
        // that vanished.
        for (int i = m_curSelectedGizmos.Count - 1; i >= 0; --i)
        {
            if (m_curSelectedGizmos.Count - 1 >= i)
            {
                DeselectGizmo(m_curSelectedGizmos[i]);
            }
        }
        
        // Entries that handlers added during the loop are dropped here without a deselect event.
        m_curSelectedGizmos.Clear();
    }

    public bool IsSelected(ModEditorGizmo gizmo)
    {
        return m_curSelectedGizmos.Contains(gizmo);
    }

    public bool AnyGizmosSelected()
    {
        return m_curSelectedGizmos.Count > 0;
    }

    public ModEditorGizmo GetFirstGizmoSelected()
    {
        if (m_curSelectedGizmos.Count > 0)
        {
            return m_curSelectedGizmos[0];
        }
        return null;
    }
    #endregion

    #region Gameobjects
    public void AddSelectedObject(GameObject obj)
    {
        // A click on a child maps to its hidden-children root, so one entry stands for the whole
        // prefab. A null input stays null and is ignored.
        obj = GetPrefabRoot(obj);
        if (obj == null || m_curSelectedObjects.Contains(obj) || m_selectionDisabled)
            return;
        
        m_curSelectedObjects.Add(obj);
        // Passing false means a dirty asset stays selected and only
        // OnAttemptedToDeselectDirtyAsset fires. The object is added either way.
        DeselectSelectedAsset(false);
        DeselectModSettings();
        OnSelectObject?.Invoke(obj);
    }

    public void SetSelectedObject(GameObject obj)
    {
        DeselectAllObjectsAndGizmos();
        AddSelectedObject(obj);
    }
    
    public void SetSelectedObjects(GameObject[] objs)
    {
        DeselectAllObjectsAndGizmos();
        for (int i = 0; i < objs.Length; i++)
            AddSelectedObject(objs[i]);
    }
    
    public void HandleGameObjectSelection(GameObject gameObject, bool multiSelect = false)
    {
        if (!multiSelect)
        {
            SetSelectedObject(gameObject);
            return;
        }
        
        if (IsSelected(gameObject))
        {
            DeselectObject(gameObject);
            return;
        }
        AddSelectedObject(gameObject);
    }

    public void DeselectObject(GameObject obj)
    {
        // Normalized the same way as on add, so passing a child finds the stored root.
        obj = GetPrefabRoot(obj);
        if (!m_curSelectedObjects.Contains(obj))
            return;
        
        m_curSelectedObjects.Remove(obj);
        OnDeselectObject?.Invoke(obj);
    }

    public void DeselectAllObjects()
    {
        for (int i = m_curSelectedObjects.Count - 1; i >= 0; --i)
        {
            // Walks backwards so each removal does not shift the indices still to visit.
            DeselectObject(m_curSelectedObjects[i]);
        }
        
        m_curSelectedObjects.Clear();
    }

    public bool IsSelected(GameObject obj)
    {
        obj = GetPrefabRoot(obj);
        return m_curSelectedObjects.Contains(obj);
    }

    public bool IsAnyObjectSelected()
    {
        return GetSelectedObjectCount() > 0;
    }

    /// <summary>
    /// The parent is normalized by IsSelected, so this is true when the parent's root is selected.
    /// A null obj throws.
    /// </summary>
    public bool IsParentSelected(GameObject obj)
    {
        if (obj.transform.parent == null)
            return false;
        
        return IsSelected(obj.transform.parent.gameObject);
    }

    public int GetSelectedObjectCount()
    {
        return m_curSelectedObjects.Count;
    }

    public GameObject GetFirstSelected()
    {
        if (m_curSelectedObjects.Count > 0)
        {
            return m_curSelectedObjects[0];
        }
        return null;
    }
    
    public GameObject GetSelectedObjectAtIndex(int i)
    {
        if (i >= 0 && i < m_curSelectedObjects.Count)
        {
            return m_curSelectedObjects[i];
        }

        Debug.LogWarning($"You tried to get a selected object that is at an index that doesn't exist! \nSelected objects: {m_curSelectedObjects.Count}. Index you tried to access: {i}.");
        return null;
    }

    public GameObject GetLastSelected()
    {
        if (m_curSelectedObjects.Count > 0)
        {
            return m_curSelectedObjects[m_curSelectedObjects.Count - 1];
        }
        
        return null;
    }

    /// <summary>
    /// CENTER averages the bounds centres of every MeshRenderer under the transform, inactive ones
    /// included, or uses the transform's position if there are none. For example, centres (0,0,0)
    /// and (2,4,0) give (1,2,0). PIVOT returns the position, and any other mode returns zero.
    /// </summary>
    public Vector3 GetPivotPointOfObject(ToolPosition pivotMode, Transform transform)
    {
        Vector3 pivotPoint = Vector3.zero;
        if (pivotMode == ToolPosition.CENTER)
        {
            int denom = 0;
            List<MeshRenderer> meshList = new List<MeshRenderer>();
            MeshRenderer[] meshRenderer1 = transform.GetComponentsInChildren<MeshRenderer>(true);
            if (meshRenderer1 != null && meshRenderer1.Length != 0)
            {
                for (int j = 0; j < meshRenderer1.Length; ++j)
                {
                    MeshRenderer meshRenderer = meshRenderer1[j];
                    if (!meshList.Contains(meshRenderer))
                    {
                        meshList.Add(meshRenderer);
                        pivotPoint += meshRenderer.bounds.center;
                        denom++;
                    }
                }
            }
            else
            {
                pivotPoint += transform.position;
                denom++;
            }
            
            if (denom != 0)
                pivotPoint /= (float) denom;
        }
        else if (pivotMode == ToolPosition.PIVOT)
        {
            pivotPoint = transform.position;
        }
        return pivotPoint;
    }
    
    /// <summary>
    /// CENTER averages over all selected objects, while PIVOT uses only the last selected object's
    /// position. With nothing selected, the result is zero.
    /// </summary>
    public Vector3 GetSelectionPivotPoint(ToolPosition pivotMode)
    {
        GameObject lastSelectedObj = GetLastSelected();
        if (lastSelectedObj == null)
            return Vector3.zero;
        
        Transform transform = lastSelectedObj.transform;
        
        Vector3 pivotPoint = Vector3.zero;
        if (pivotMode == ToolPosition.CENTER)
        {
            int denom = 0;
            
            List<MeshRenderer> meshList = new List<MeshRenderer>();
            
            for (int i = 0; i < GetSelectedObjectCount(); i++)
            {
                GameObject obj = GetSelectedObjectAtIndex(i);
                
                MeshRenderer[] meshRenderer1 = obj.GetComponentsInChildren<MeshRenderer>(true);
                // Each object without renderers adds its own position as one sample. For example,
                // renderers at (0,0,0) and (4,0,0) plus a renderer-less object at (2,6,0) give
                // (6,6,0)/3 = (2,2,0).
                if (meshRenderer1 != null && meshRenderer1.Length != 0)
                {
                    for (int j = 0; j < meshRenderer1.Length; ++j)
                    {
                        MeshRenderer meshRenderer = meshRenderer1[j];
                        // Selected objects can be nested in the hierarchy, so a renderer found
                        // under two of them is counted only once.
                        if (!meshList.Contains(meshRenderer))
                        {
                            meshList.Add(meshRenderer);
                            pivotPoint += meshRenderer.bounds.center;
                            denom++;
                        }
                    }
                }
                else
                {
                    pivotPoint += obj.transform.position;
                    denom++;
                }
            }
            
            if (denom != 0)
                pivotPoint /= (float) denom;
        }
        else if (pivotMode == ToolPosition.PIVOT)
        {
            pivotPoint = transform.position;
        }
        return pivotPoint;
    }
    #endregion

    #region Multi
    public void DeselectAllObjectsAndGizmos()
    {
        DeselectAllObjects();
        DeselectAllGizmos();
    }
    #endregion

    #region Assets
    public void SelectAsset(ModAssetExternal asset)
    {
        // Reselecting the current asset does nothing, so the existing snapshot and any unsaved
        // edits are kept.
        if (asset == m_selectedAsset) return;
        
        // A null asset skips the clearing, sets the selection to null without OnDeselectAsset,
        // keeps the old snapshot and fires OnSelectAsset(null).
        if (asset != null)
        {
            DeselectAllObjectsAndGizmos();
            DeselectModSettings();
            // If the current asset has unsaved changes, the deselect call raises
            // OnAttemptedToDeselectDirtyAsset and the new asset is not selected. Objects, gizmos
            // and settings have already been cleared by then.
            if (IsSelectedAssetDirty())
            {
                DeselectSelectedAsset(false);
                return;
            }
        }
        
        m_selectedAsset = asset;
        SerializeSelectedObject();
        OnSelectAsset?.Invoke(asset);
    }
    
    public void DeselectSelectedAsset(bool changingMod = false)
    {
        if (m_selectedAsset == null)
            return;
        // Dropped silently, with no dirty check and no OnDeselectAsset.
        if (changingMod)
        {
            m_selectedAsset = null;
            return;
        }
        if(IsSelectedAssetDirty())
        {
            OnAttemptedToDeselectDirtyAsset?.Invoke();
        }
        else
        {
            OnDeselectAsset?.Invoke(m_selectedAsset);
            m_selectedAsset = null;
        }
    }
    
    public bool IsSelected(ModAssetExternal asset)
    {
        return m_selectedAsset == asset;
    }

    public bool IsAnAssetSelected()
    {
        return m_selectedAsset != null;
    }

    public ModAssetExternal GetSelectedAsset()
    {
        return m_selectedAsset;
    }
    
    public bool IsSelectedAssetDirty()
    {
        // Any byte difference between the snapshot and a fresh serialization counts as dirty. The
        // snapshot is always set when a non-null asset is selected.
        return m_selectedAsset != null && !m_selectedAssetNonDirtySerializedState.SequenceEqual(m_selectedAsset.Serialize());
    }

    /// <summary>
    /// Requires a selected asset. Fields are overwritten in place from the snapshot JSON, so the
    /// asset object keeps its identity.
    /// </summary>
    public void RevertSelectedAsset()
    {
        JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(m_selectedAssetNonDirtySerializedState), m_selectedAsset);
        
        // An asset whose reflection type is MATERIAL is cast to PummelMaterial and reloaded so
        // that it rebuilds from the restored data.
        if (m_selectedAsset.ReflectionType == ModReflectionType.MATERIAL)
        {
            PummelMaterial pummelMaterial = (PummelMaterial) m_selectedAsset;
            pummelMaterial.Load();
        }
    }

    /// <summary>
    /// Makes the asset's current state the new clean baseline, so IsSelectedAssetDirty reports
    /// false until the asset changes again.
    /// </summary>
    public void SerializeSelectedObject()
    {
        if (m_selectedAsset != null)
        {
            m_selectedAssetNonDirtySerializedState = m_selectedAsset.Serialize();
        }
    }
    #endregion

    #region External
    /// <summary>
    /// Walks from tar up to the scene root and keeps the highest transform, tar included, whose
    /// children are hidden; otherwise it returns tar. For example, with A/B/C where A and B hide
    /// children, passing C returns A.
    /// </summary>
    public GameObject GetPrefabRoot(GameObject tar)
    {
        if (tar == null)
            return null;
        
        GameObject prefabObject = tar;
        Transform t = prefabObject.transform;
        
        while (t != null)
        {
            if (EditorSystem.ShouldHideChildGameObjects(t))
            {
                prefabObject = t.gameObject;
            }
            t = t.parent;
        }

        return prefabObject;
    }
    #endregion
    
    public bool IsModSettingsSelected()
    {
        return m_modSettingsSelected;
    }
    
    /// <summary>
    /// Does not clear other selections. Only adding an object or selecting a non-null asset clears
    /// this flag.
    /// </summary>
    public void SelectModSettings()
    {
        m_modSettingsSelected = true;
    }
    
    public void DeselectModSettings()
    {
        m_modSettingsSelected = false;
    }

    public void DeselectAll()
    {
        DeselectAllObjects();
        DeselectAllGizmos();
        DeselectModSettings();
        // Passing true drops even a dirty asset, with no prompt and no deselect event.
        DeselectSelectedAsset(true);
    }
}

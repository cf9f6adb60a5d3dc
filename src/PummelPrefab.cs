/*
 * Represents a prefab asset as a live GameObject kept under the editor's prefabs root. The object
 * carries a ModTransform and a ModPrefab component that points back to this asset. The FileInfo
 * constructor either copies the object of a given ModTransform or creates an empty one named after
 * the file; it then resets the transform and calls Setup. Save writes the object's hierarchy to
 * the asset file before the base save, and Open makes this the editor's current prefab. OnDestroy
 * detaches scene prefab instances that reference this asset and then destroys the object.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class PummelPrefab : ModAssetExternal
{
    public static readonly int VERSION = 0;

    /// <summary>
    /// Null until Setup has run.
    /// </summary>
    public ModPrefab ModPrefabScript
    {
        get
        {
            return m_prefabComponent;
        }
    }

    private GameObject m_prefabObject;
    private ModPrefab m_prefabComponent;
    private ModTransform m_transform;

    public GameObject PrefabObject
    {
        get
        {
            return m_prefabObject;
        }
        set
        {
            m_prefabObject = value;
        }
    }

    [SerializeField]
    public bool isEnabled = true;

    public PummelPrefab()
    {

    }

    public PummelPrefab(FileInfo sourceFile, ModTransform newTransform = null) : base(sourceFile)
    {
        if (newTransform != null)
        {
            m_prefabObject = GameObject.Instantiate(newTransform.gameObject);
            // Instantiate gives the copy a "(Clone)" suffix, so the source object's name is
            // restored.
            m_prefabObject.name = newTransform.gameObject.name;
        }
        else
        {
            m_prefabObject = new GameObject(Path.GetFileNameWithoutExtension(sourceFile.Name));
        }
        m_transform = m_prefabObject.GetOrAddComponent<ModTransform>();
        // worldPositionStays is true here, and the local values are then reset to the origin, zero
        // rotation and unit scale.
        m_transform.SetParent(EditorSystem.Instance.m_prefabsRoot, true);

        m_transform.position = Vector3.zero;
        m_transform.rotation = Vector3.zero;
        m_transform.scale = Vector3.one;

        Setup();
    }

    /// <summary>
    /// Needs m_prefabObject to be set first. It reuses an existing ModPrefab on the object, if any,
    /// and points it at this asset.
    /// </summary>
    public void Setup()
    {
        m_prefabComponent = m_prefabObject.GetOrAddComponent<ModPrefab>();
        m_prefabComponent.targetPrefab = this;
    }

    public override void Save()
    {
        // The live active state is captured only while this prefab is open in the editor.
        // Otherwise the stored isEnabled value is kept.
        if (EditorSystem.Instance != null && EditorSystem.Instance.CurrentPrefab == this)
            isEnabled = PrefabObject.activeSelf;
        using (BinaryWriter writer = new BinaryWriter(File.Open(filePath, FileMode.Create)))
        {
            ModHierarchySerializer.SaveTransform(writer, m_prefabObject.transform, false, false);
        }
        base.Save();
    }

    public override void Open()
    {
        EditorSystem.Instance.CurrentPrefab = this;
    }

    protected override void OnNameChanged(string newName)
    {
        if (PrefabObject != null)
            PrefabObject.name = newName;
        base.OnNameChanged(newName);
    }

    public override void OnDestroy(bool isRunTime)
    {
        // Without an editor hierarchy, no instances are cleared and PrefabObject is not destroyed
        // either.
        if (EditorSystem.Instance == null || EditorSystem.Instance.m_hierarchyRoot == null)
        {
            return;
        }
        foreach (var t in EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<Transform>())
        {
            // Instances that reference this prefab lose the reference but are not destroyed.
            if (t.GetComponent<ModPrefabInstance>() != null && t.GetComponent<ModPrefabInstance>().PrefabReference == this)
            {
                t.GetComponent<ModPrefabInstance>().PrefabReference = null;
            }
        }
        UnityEngine.Object.Destroy((PrefabObject));
    }

    public override void DrawInspector()
    {
        base.DrawInspector();

        if (ImGui.Button("Open Prefab", Vector2.right * -1))
            Open();
    }

    private bool m_gotBounds = false;
    private Bounds m_bounds;

    /// <summary>
    /// Returns the union of the world bounds of every child MeshRenderer, seeded from the first
    /// renderer. With no renderers, m_bounds keeps its previous value, which starts as the default
    /// zero-size Bounds.
    /// </summary>
    public Bounds GetBounds()
    {
        if (!m_gotBounds)
        {
            var renderer = PrefabObject.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderer.Length; i++)
            {
                if (i == 0)
                {
                    m_bounds = renderer[i].bounds;
                }
                else
                {
                    m_bounds.Encapsulate(renderer[i].bounds);
                }
            }
        }
        return m_bounds;
    }
}

/*
 * Describes one asset in a mod editor: a prop, prefab, material, texture, audio clip, shader or
 * scene object. It lazily loads the asset's Unity object through Addressables, works out its base
 * type and reflection type, and caches ImGui label, icon and colour strings. It also draws the
 * asset as an image or text preview in asset pickers, filters it by type and location, places and
 * cleans up scene objects during drag-and-drop, and keeps lowercase tags. SetupVariables must run
 * after the serialized fields are filled, because the location flags, base type, reflection type
 * and cached names that most members read are only derived there.
 */
using ImGuiNET;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// Serialized asset record; fields marked NonSerialized are runtime caches rebuilt by
/// SetupVariables or filled lazily.
/// </summary>
[System.Serializable]
public class ModAsset
{
    //Common
    public bool enabled = true;

    public string name = "DefaultObject";
    /// <summary>
    /// Each new record gets a fresh guid; GetAddressable uses the guid's string form as the
    /// Addressables key.
    /// </summary>
    public SerializableGuid guid = SerializableGuid.NewGuid();
    public List<string> tags = new();

    /// <summary>
    /// Native texture handle for this asset's own preview image; DrawPreview creates it for
    /// textures and OnDestroy releases it.
    /// </summary>
    [NonSerialized] public IntPtr atlasPtr = IntPtr.Zero;
    /// <summary>
    /// int.MaxValue marks "not set" for both atlas indices; DrawPreviewImage treats that value as
    /// "use cell 0" or "no shared atlas".
    /// </summary>
    [NonSerialized] public int atlasIndex = int.MaxValue;
    [NonSerialized] public int atlasPtrIndex = int.MaxValue;

    [NonSerialized]
    private UnityEngine.Object m_unityObject = null;
    [NonSerialized]
    private bool m_assetIsLoadedFromAddressable = false;
    /// <summary>
    /// Handle of the load started by GetAddressable; Unload checks it before releasing the object.
    /// </summary>
    [NonSerialized]
    private AsyncOperationHandle m_addressablesLoadAssetHandle;
    /// <summary>
    /// Serialized type key; when non-empty it must be one of the stringToType keys, because
    /// FindBaseType looks it up with the throwing indexer.
    /// </summary>
    public string assetTypeString;

    [NonSerialized] protected string m_shortName = null;

    [NonSerialized] protected System.Type m_baseType;
    
    [NonSerialized] protected string m_guidAsString;
    [NonSerialized] protected int m_guidHash;

    /// <summary>
    /// Starts at float.MaxValue so the first GetShortName call always measures the label.
    /// </summary>
    [NonSerialized] protected float m_lastFontSize = float.MaxValue;
    [NonSerialized] protected Vector2 m_labelTextSize = Vector2.zero;
    [NonSerialized] protected ModReflectionType m_reflectionType = ModReflectionType.GAMEOBJECT;
    [NonSerialized] protected ModReflectedType m_reflectedType;
    [NonSerialized] protected bool m_isImagePreview = false;
    /// <summary>
    /// Set but not read in this class.
    /// </summary>
    [NonSerialized] protected bool m_setup = false;
    [NonSerialized] protected Color m_textColor;
    [NonSerialized] private System.Type m_assetType = null;
    [NonSerialized] protected string m_lastCachedName = null;
    [NonSerialized] protected string m_icon = "";
    [NonSerialized] protected string m_iconWithColor = "";
    [NonSerialized] protected string m_iconWithColorToDefault = "";
    [NonSerialized] protected string m_iconWithColorAndName = "";
    [NonSerialized] protected string m_iconWithColorAndNameType = "";
    [NonSerialized] protected string m_nameType = "";
    [NonSerialized] private bool m_isUnityObject = false;
    [NonSerialized] private string m_runtimeAssetTypeString = "";

    [NonSerialized]
    private bool m_internalAsset = false;
    [NonSerialized]
    private bool m_externalAsset = false;
    [NonSerialized]
    private bool m_runtimeAsset = false;

    /// <summary>
    /// Parallel arrays: SizeToTag[i] is the exclusive upper limit on the largest bounds extent for
    /// SizeTags[i].
    /// </summary>
    private readonly string[] SizeTags = new[] { "tiny", "small", "medium", "large", "massive" };
    private readonly float[] SizeToTag = new[] { 0.25f, 0.5f, 1.5f, 5f, 12f };

    //Runtime Only
    public string assetFolder = "";

    /// <summary>
    /// Decides which of the Internal, External and Runtime flags SetupVariables raises; new records
    /// count as internal.
    /// </summary>
    public SerializableGuid assetLocation = AssetLocationGuid.Internal;

    /// <summary>
    /// Static, so every asset shares one rename buffer and only one rename can be edited at a time.
    /// </summary>
    static string tempRenameString = "";

    /// <summary>
    /// Accessor that loads on demand: for internal assets a null object triggers a synchronous
    /// Addressables load before returning.
    /// </summary>
    public UnityEngine.Object unityObjectAddressable
    {
        get
        {
            if (InternalAsset && m_unityObject == null)
            {
                GetAddressable();
            }
            return m_unityObject;
        }
        set
        {
            // Assigning a non-null object also overwrites m_assetType with that object's concrete
            // type; assigning null leaves the type unchanged.
            m_unityObject = value;
            if (m_unityObject != null)
            {
                m_assetType = m_unityObject.GetType();
            }
        }
    }
    
    /// <summary>
    /// Returns whatever object is held, without triggering a load.
    /// </summary>
    public UnityEngine.Object unityObject
    {
        get
        {
            return m_unityObject;
        }
    }

    /// <summary>
    /// Sets the object without updating m_assetType or the loaded-from-Addressables flag, so Unload
    /// will not release it.
    /// </summary>
    public void SetEditorObject(UnityEngine.Object editorObj)
    {
        m_unityObject = editorObj;
    }

    public bool IsUnityObject
    {
        get
        {
            return m_isUnityObject;
        }
    }
    public bool InternalAsset
    {
        get
        {
            return m_internalAsset;
        }
    }
    public bool ExternalAsset
    {
        get
        {
            return m_externalAsset;
        }
    }
    public bool RuntimeAsset
    {
        get
        {
            return m_runtimeAsset;
        }
    }
    public System.Type AssetType
    {
        get
        {
            return m_assetType;
        }
    }

    /// <summary>
    /// Reads and writes the shared static rename buffer, not a per-asset value.
    /// </summary>
    public string TempRenameString
    {
        get
        {
            return tempRenameString;
        }
        set
        {
            tempRenameString = value;
        }
    }
    public ModReflectionType ReflectionType
    {
        get
        {
            return m_reflectionType;
        }
    }

    /// <summary>
    /// Requires m_assetType to be set, which FindBaseType does from assetTypeString. Only the five
    /// types below can be loaded; any other type logs an error and leaves the object null.
    /// </summary>
    public void GetAddressable()
    {
        if (m_assetType  == null)
        {
            Debug.LogError("Asset Type Null " + assetTypeString);
            return;
        }

        if (m_assetType == typeof(Prop))
        {
            // The guid string is the Addressables address, so the asset must have been registered
            // under its guid.
            m_addressablesLoadAssetHandle = Addressables.LoadAssetAsync<Prop>(guid.ToString());
        }
        else if(m_assetType == typeof(Material))
        {
            m_addressablesLoadAssetHandle = Addressables.LoadAssetAsync<Material>(guid.ToString());
        }
        else if (m_assetType == typeof(Texture2D))
        {
            m_addressablesLoadAssetHandle = Addressables.LoadAssetAsync<Texture2D>(guid.ToString());
        }
        else if (m_assetType == typeof(AudioClip))
        {
            m_addressablesLoadAssetHandle = Addressables.LoadAssetAsync<AudioClip>(guid.ToString());
        }
        else if (m_assetType == typeof(Shader))
        {
            m_addressablesLoadAssetHandle = Addressables.LoadAssetAsync<Shader>(guid.ToString());
        }
        else
        {
            Debug.LogError(string.Format("{0} not implemented", m_assetType.GetType()));
            return;
        }
        // WaitForCompletion blocks the calling thread until the load ends, so the first access to
        // an unloaded internal asset stalls that frame.
        unityObjectAddressable = (UnityEngine.Object)m_addressablesLoadAssetHandle.WaitForCompletion();
        m_assetIsLoadedFromAddressable = true;
    }

    public void SetAtlasIndex(int index)
    {
        atlasIndex = index;
    }

    /// <summary>
    /// Only objects this class loaded from Addressables are released; editor-set or runtime objects
    /// are left alone.
    /// </summary>
    public void Unload()
    {
        if (m_assetIsLoadedFromAddressable && InternalAsset && m_unityObject != null)
        {
            // The release is skipped while the handle is invalid or still loading, but the object
            // reference is still cleared below.
            if (m_addressablesLoadAssetHandle.IsValid())
            {
                if (m_addressablesLoadAssetHandle.IsDone)
                {
                    Addressables.Release(m_unityObject);
                }
            }
            // Clearing the reference means the next unityObjectAddressable read on an internal
            // asset loads it again.
            m_unityObject = null;
            m_assetIsLoadedFromAddressable = false;
        }
    }
    /// <summary>
    /// Derives all runtime caches from the serialized fields. The location flags must come first,
    /// because FindBaseType may call the lazy getter, which checks InternalAsset, and BuildNames
    /// picks a colour by location.
    /// </summary>
    public void SetupVariables()
    {
        m_internalAsset = assetLocation == AssetLocationGuid.Internal;
        m_externalAsset = assetLocation == AssetLocationGuid.External;
        m_runtimeAsset = assetLocation == AssetLocationGuid.Runtime;

        // The base type must exist before the reflection lookups below, which are keyed on it.
        FindBaseType();
        if (m_assetType != null) {
            m_runtimeAssetTypeString = m_assetType.ToString();
        }
        m_reflectionType = ModReflectionTypes.GetReflectionType(GetBaseType());
        m_reflectedType = ModReflectionSystem.GetReflectedType(GetBaseType());
        m_guidAsString = (string)guid;
        m_guidHash = guid.GetHashCode();
        // Image previews are used for every reflection type except the listed object, script,
        // controller, shader, animation and transform kinds, which are shown as text rows instead.
        m_isImagePreview = m_reflectionType != ModReflectionType.GAMEOBJECT &&
                           m_reflectionType != ModReflectionType.TRANSFORM &&
                           m_reflectionType != ModReflectionType.COMPONENT &&
                           m_reflectionType != ModReflectionType.MODSCRIPT &&
                           m_reflectionType != ModReflectionType.ANIMATORCONTROLLER &&
                           m_reflectionType != ModReflectionType.AVATAR &&
                           m_reflectionType != ModReflectionType.SHADER &&
                           m_reflectionType != ModReflectionType.SIMPLEANIMATION &&
                           m_reflectionType != ModReflectionType.SIMPLEANIMATIONLAYER &&
                           m_reflectionType != ModReflectionType.RECTTRANSFORM;
        // Clearing the cached name forces BuildNames to rebuild every label even if the name did
        // not change.
        m_lastCachedName = null;
        BuildNames();

        // Stored tags are lowercased so that HasTag, which lowercases its argument, can match
        // them.
        for (int i = 0; i < tags.Count; i++)
        {
            tags[i] = tags[i].ToLower();
        }
    }

    /// <summary>
    /// Static caches shared by all assets, filled on the first GetColorString call for each
    /// location kind.
    /// </summary>
    private static string m_internalColorString = null;
    private static string m_runtimeColorString = null;
    private static string m_prefabColorString = null;
    /// <summary>
    /// Internal assets use the internal object colour, runtime assets white, and everything else
    /// the prefab colour.
    /// </summary>
    public string GetColorString()
    {
        if (InternalAsset)
        {
            return m_internalColorString ?? (m_internalColorString = EditorSystem.internalGameObjectCol.ToImGuiStringRGBA());
        }
        else if (RuntimeAsset)
        {
            return m_runtimeColorString ?? (m_runtimeColorString = Color.white.ToImGuiStringRGBA());
        }
        return m_prefabColorString ?? (m_prefabColorString = EditorSystem.prefabColor.ToImGuiStringRGBA());
    }

    /// <summary>
    /// Same three-way choice as GetColorString, but returns a Color for ImGui style pushes.
    /// </summary>
    public virtual Color GetColor()
    {
        if (!InternalAsset)
        {
            if(!RuntimeAsset)
                return EditorSystem.prefabColor;
            
            return Color.white;
        }
            

        return EditorSystem.Instance.m_internalGameObjectCol;
    }

    /// <summary>
    /// Fills m_baseType and m_assetType. A serialized type string wins; otherwise the type comes
    /// from the held object, or else from this record's own runtime class.
    /// </summary>
    protected void FindBaseType()
    {
        if (!string.IsNullOrEmpty(assetTypeString))
        {
            // The Dictionary indexer throws KeyNotFoundException for a string that is not a key in
            // stringToType.
            m_baseType = m_assetType = stringToType[assetTypeString];
            m_isUnityObject = true;
            return;
        }

        // Reads the field directly, so no load is started just to decide whether an object is
        // present.
        m_isUnityObject = m_unityObject != null;
        if (m_isUnityObject)
        {
            Type t = unityObjectAddressable.GetType();

            // A RectTransform is treated as a Transform, and the editor-only AnimatorController as
            // RuntimeAnimatorController, so filters and reflection lookups see the common base
            // type.
            if (t == typeof(RectTransform))
            {
                t = typeof(Transform);
            }
            else if (t.ToString() == "UnityEditor.Animations.AnimatorController")
            {
                t = typeof(RuntimeAnimatorController);
            }
            m_assetType = m_baseType = t;
        }
        else
        {
            // With no type string and no object, the asset is typed by its own ModAsset subclass,
            // for example PummelPrefab.
            m_assetType = m_baseType = GetType();
        }
    }

    /// <summary>
    /// Lazy accessor: computes the base type on first use if SetupVariables has not run yet.
    /// </summary>
    public System.Type GetBaseType()
    {
        if (m_baseType != null)
        {
            return m_baseType;
        }

        FindBaseType();
        return m_baseType;

    }

    /// <summary>
    /// Maps serialized assetTypeString values to types; it holds the same five types that
    /// GetAddressable can load.
    /// </summary>
    static readonly Dictionary<string, Type> stringToType = new()
    {
        { "UnityEngine.AudioClip", typeof(AudioClip) },
        { "UnityEngine.Material", typeof(Material) },
        { "UnityEngine.Texture2D", typeof(Texture2D) },
        { "UnityEngine.Shader", typeof(Shader) },
        { "Prop", typeof(Prop) },
    };

    /// <summary>
    /// Per-type icon colour, icon and label name, used by BuildNames when no reflected type exists;
    /// unknown types fall back to White, Circle and "Unknown".
    /// </summary>
    protected static readonly Dictionary<Type, IconColor> TypeToIconCol = new()
    {
        { typeof(Prop), IconColor.PropCyan },
        { typeof(PummelPrefab), IconColor.PrefabBlue },
        { typeof(Shader), IconColor.AudioOrange },
        { typeof(Material), IconColor.MeshBlue },
        { typeof(AudioClip), IconColor.AudioOrange },
        { typeof(Texture2D), IconColor.Vector3Green },
    };

    protected static readonly Dictionary<Type, IconType> TypeToIconType = new()
    {
        { typeof(Prop), IconType.Prop },
        { typeof(PummelPrefab), IconType.PrefabCubes },
        { typeof(Shader), IconType.File },
        { typeof(Material), IconType.Circle },
        { typeof(AudioClip), IconType.Audio },
        { typeof(Texture2D), IconType.Texture },
    };

    protected static readonly Dictionary<Type, string> TypeToUIString = new()
    {
        { typeof(Prop), "Prop" },
        { typeof(PummelPrefab), "Prefab" },
        { typeof(Shader), "Shader" },
        { typeof(Material), "Material" },
        { typeof(AudioClip), "AudioClip" },
        { typeof(Texture2D), "Texture" },
    };

    protected static IconColor GetTypeToIconCol(Type type)
    {
        if(TypeToIconCol.TryGetValue(type, out var value))
        {
            return value;
        }

        return IconColor.White;
    }
    protected static IconType GetTypeToIconType(Type type)
    {
        if (TypeToIconType.TryGetValue(type, out var value))
        {
            return value;
        }

        return IconType.Circle;
    }

    /// <summary>
    /// Unlike the two lookups above, a miss here logs an error as well as returning the fallback.
    /// </summary>
    protected static string GetTypeToUIName(Type type)
    {
        if (TypeToUIString.TryGetValue(type, out var value))
        {
            return value;
        }

        Debug.LogError(string.Format("Type Name Not Added: {0}", type));
        return "Unknown";
    }

    /// <summary>
    /// Rebuilds the cached label strings only when UIName differs from the last cached name. Calls
    /// that find the name unchanged, including changes of location colour alone, keep the old
    /// strings until SetupVariables clears the cache.
    /// </summary>
    private void BuildNames()
    {
        string s = UIName;
        if (!string.Equals(m_lastCachedName, s))
        {
            m_lastCachedName = s;

            string typeName = "";
            // A reflected type supplies its own icon and label; otherwise the static type tables
            // are used.
            if (m_reflectedType != null)
            {
                m_icon = m_reflectedType.Icon();
                m_iconWithColor = m_reflectedType.IconWithColor();
                typeName = m_reflectedType.uiName;
            }
            else
            {
                // Icon enum values are used directly as indices into the EditorIcons arrays.
                m_icon = EditorIcons.Icons[(int)GetTypeToIconType(GetBaseType())];
                m_iconWithColor = EditorIcons.IconColors[(int)GetTypeToIconCol(GetBaseType())].ToImGuiStringRGBA()+ m_icon;
                typeName = GetTypeToUIName(GetBaseType());
                if (typeName == "Unknown")
                {
                    Debug.Log(name);
                }
            }
            // For name "Crate" and type label "Prop" this gives "Crate (Prop)"; the final label is
            // the coloured icon, a space, the location colour string, a space and "Crate (Prop)".
            m_nameType = m_lastCachedName + " (" + typeName + ")";
            m_iconWithColorToDefault = m_iconWithColor + " " + GetColorString();
            m_iconWithColorAndName = m_iconWithColorToDefault + " " + m_lastCachedName;
            m_iconWithColorAndNameType = m_iconWithColorAndName + " (" + typeName + ")";
        }
    }

    public string Icon()
    {
        BuildNames();
        return m_icon;
    }

    public string IconWithColor()
    {
        BuildNames();
        return m_iconWithColor;
    }

    public string IconWithColorName()
    {
        BuildNames();
        return m_iconWithColorAndName;
    }

    public string IconWithColorNameType()
    {
        BuildNames();
        return m_iconWithColorAndNameType;
    }

    public string NameAndType()
    {
        BuildNames();
        return m_nameType;
    }

    /// <summary>
    /// Display name: scene objects show their live GameObject name, and other assets show the
    /// serialized name.
    /// </summary>
    public virtual string UIName
    {
        get
        {
            if (m_assetType != null)
            {
                if (IsUnityObject)
                {
                    // For GameObject or Transform assets this read may start a synchronous load of
                    // an internal asset.
                    if (m_assetType == typeof(GameObject) || m_assetType == typeof(Transform))
                    {
                        return unityObjectAddressable != null ? unityObjectAddressable.name : name;
                    }
                }
                // Behaviour-based assets show the name of the GameObject they sit on, read from
                // the held object without loading.
                if (m_assetType.IsSubclassOf(typeof(ModBehaviour)) && unityObject != null)
                {
                    return ((ModBehaviour)unityObject).gameObject.name;
                }
                if (m_assetType.IsSubclassOf(typeof(Behaviour)) && unityObject != null)
                {
                    return ((Behaviour)unityObject).gameObject.name;
                }
            }
            return name;
        }
    }

    /// <summary>
    /// True when the asset is filtered out of a choice of assets: the custom filter refuses it, it
    /// is not of the wanted type, or it is in none of the wanted locations.
    /// </summary>
    public bool Filter(System.Type baseType, AssetLocation location, SerializableGuid locationGuid, CustomAssetFilterCallback filterCallback = null)
    {
        object obj = this;

        //check the the filter to see if it's defining anything
        if (filterCallback != null && filterCallback(this, baseType, location, locationGuid))
            return true;

        // Type gate: the asset passes if it has the wanted type, has no type yet, is a subclass of
        // it, or hits one of the two special pairs below; any other type is filtered out.
        if (baseType != m_assetType && m_assetType != null)
        {
            //there is a special case for these two
            if (!(baseType == typeof(RuntimeAnimatorController) && m_runtimeAssetTypeString == "UnityEditor.Animations.AnimatorController") &&
                !(baseType == typeof(GameObject) && m_assetType == typeof(Transform)))
            {
                if (!m_assetType.IsSubclassOf(baseType))
                {
                    return true;
                }
            }
        }
        // GameObject requests compare against the loaded object, and they also accept transforms
        // that carry a ModPrefab component through the AllPrefabGuid flag.
        if (baseType == typeof(GameObject))
        {
            //the filter wants an gameobject, let's give it that.
            if (unityObjectAddressable != null)
            {
                obj = unityObjectAddressable;
            }

            // && binds tighter than ||, so this is true when the asset is a Transform whose
            // GameObject has a ModPrefab, or when the asset's location guid equals locationGuid.
            bool prefabGuidMatches = m_assetType == typeof(Transform) && ((Transform)obj).gameObject.GetComponent<ModPrefab>() || this.assetLocation == locationGuid;
            // The asset is kept if any requested location flag matches its own location; with no
            // matching flag it is filtered out.
            if (!(location.HasFlag(AssetLocation.Internal) && InternalAsset) &&
                !(location.HasFlag(AssetLocation.External) && ExternalAsset) &&
                !(location.HasFlag(AssetLocation.Runtime) && RuntimeAsset) &&
                !(location.HasFlag(AssetLocation.AllPrefabGuid) && prefabGuidMatches) && //check to see if this is any transform object that has the Pref component
                !(location.HasFlag(AssetLocation.Guid) && this.assetLocation == locationGuid))
            {
                return true;
            }
        }
        else
        {
            // Same location test as above, without the prefab-guid case.
            if (!(location.HasFlag(AssetLocation.Internal) && InternalAsset) &&
                !(location.HasFlag(AssetLocation.External) && ExternalAsset) &&
                !(location.HasFlag(AssetLocation.Runtime) && RuntimeAsset) &&
                !(location.HasFlag(AssetLocation.Guid) && this.assetLocation == locationGuid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Called during a scene drag to keep the dragged object on layer 30 and under the cursor.
    /// </summary>
    public virtual void OnSceneDragAndDropUpdatePosition(GameObject curObject)
    {
        if (curObject == null)
            return;

        if (curObject != null)
        {
            curObject.SetLayer(30, true);
        }

        // Only props and prefabs are moved; other reflection types keep their position.
        Vector3 pos = EditorSystem.Instance.m_sceneView.GetRaycastedSpawnPoint();
        switch (m_reflectionType)
        {
            case ModReflectionType.PROP:
                {
                    Bounds b = curObject.GetComponent<ModProp>().GetBounds();
                    // The raycast point is shifted vertically by the minimum y of the object's
                    // bounds.
                    curObject.transform.position = pos + new Vector3(0, b.min.y, 0);
                }
                break;
            case ModReflectionType.PUMMELPREFAB:
                {
                    Bounds b = ((PummelPrefab)this).GetBounds();
                    curObject.transform.position = pos + new Vector3(0, b.min.y, 0);
                }
                break;
        }
    }

    /// <summary>
    /// Creates the object that follows the cursor during a scene drag. It returns null for types
    /// that cannot be dropped, and for prefabs while a prefab is being edited.
    /// </summary>
    public GameObject OnSceneDragDropStart(Transform root = null)
    {
        GameObject obj = null;

        // With no root given, new objects go under the prefab being edited, or under the scene
        // root when no prefab is open.
        if (root == null)
        {
            if (EditorSystem.Instance.CurrentPrefab == null)
            {
                root = EditorSystem.Instance.Root();
            }
            else
            {
                root = EditorSystem.Instance.CurrentPrefab.PrefabObject.transform;
            }
        }

        switch (m_reflectionType)
        {
            case ModReflectionType.PROP:
                {
                    obj = EditorSystem.Instance.AddGameObject(ObjectType.Prop, root);
                    ModProp moddedObject = obj.GetComponent<ModProp>();
                    moddedObject.prop = (Prop)unityObjectAddressable;
                    obj.name = name;
                    break;
                }
            case ModReflectionType.PUMMELPREFAB:
                {
                    // Placing a prefab instance inside a prefab is refused, so obj stays null.
                    if (EditorSystem.Instance.CurrentPrefab == null)
                    { 
                        //We only want to allow adding prefabs if we're not in a prefab
                        obj = EditorSystem.Instance.AddGameObject(ObjectType.NewPrefabInstance, root);
                        obj.GetComponent<ModPrefabInstance>().PrefabReference = (PummelPrefab)this;
                    }
                    break;
                }
        }
        // Layer 30 marks the object as being dragged; OnSceneDragDropEnd sets it back to 0.
        if (obj != null)
        {
            obj.SetLayer(30, true);
        }
        return obj;
    }

    /// <summary>
    /// Ends a drag: the object returns to layer 0, and an undelivered drop is deselected and
    /// destroyed.
    /// </summary>
    public void OnSceneDragDropEnd(GameObject curObject, bool delivered)
    {
        switch (m_reflectionType)
        {
            case ModReflectionType.PROP:
                break;
        }
        if (curObject != null)
        {
            curObject.SetLayer(0, true);
            if (!delivered)
            {
                // Selection is cleared before destroying, so no selection or gizmo is left
                // pointing at the destroyed object.
                EditorSystem.Instance.GetSelectionManager().DeselectAllObjectsAndGizmos();
                GameObject.Destroy(curObject);
            }
        }
    }

    /// <summary>
    /// Draws one tile in an asset grid: the preview, then a selectable label over it, plus a text
    /// field while renaming. It returns true when the tile was hovered or clicked with either mouse
    /// button.
    /// </summary>
    public bool DrawInteractablePreview(Vector2 previewSize, bool forceTextPreview = false, bool isRenaming = false, bool keyboardFocus = false)
    {
        // The tile is one font line taller than the image so the label fits under it.
        Vector2 _previewsize = new Vector2(previewSize.x, previewSize.y + ImGui.GetFontSize());
        string shortNameToDraw = GetShortName(_previewsize);

        bool hovered = false;
        bool selected = EditorSystem.Instance.GetSelectionManager().GetSelectedAsset() == this;

        float style_item_spacing_x = ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
        float window_visible_x2 = ImGui.GetWindowPos().x + ImGui.GetWindowContentRegionMax().x;

        // The guid hash is used as the ImGui ID scope so that assets with equal names get distinct
        // widget IDs; it is popped at the end with the style colour.
        ImGui.PushID(m_guidHash);

        ImGui.PushStyleColor(ImGuiCol.Header, EditorSystem.assetSelectedColor);

        // The image is drawn first and the selectable is laid over it afterwards.
        DrawPreview(previewSize, false);
        if (IsImagePreview() && !forceTextPreview)
        {
            ImGui.BeginGroup();

            Vector2 pos = ImGui.GetCursorScreenPos();
            // Centres the label horizontally and puts it on the tile's bottom edge, using the text
            // size that GetShortName just cached.
            Vector2 offset = new Vector2((_previewsize.x - m_labelTextSize.x) / 2.0f, _previewsize.y - m_labelTextSize.y);

            ImGuiSelectableFlags selectableFlags = isRenaming ? ImGuiSelectableFlags.Disabled : 0;
            hovered = ImGui.ItemPreview(shortNameToDraw, ref selected, !isRenaming, selectableFlags, _previewsize, offset) || ImGui.IsItemClicked(ImGuiMouseButton.Left) || ImGui.IsItemClicked(ImGuiMouseButton.Right);

            float last_button_x2 = ImGui.GetItemRectMax().x + style_item_spacing_x + _previewsize.x;
            if (isRenaming)
            {
                ImGui.SetCursorScreenPos(pos + new Vector2(0, offset.y));
                if (keyboardFocus)
                {
                    ImGui.SetKeyboardFocusHere(0);
                }
                // Edits the shared static rename buffer in place at the label's position.
                ImGui.InputTextEX("##YouNeedALabelForTheseToWork", ref tempRenameString, new Vector2(_previewsize.x, 0f), "", ImGuiInputTextFlags.AutoSelectAll, null);
            }

            ImGui.EndGroup();

            // Keeps the next tile on the same row only if one more tile width, plus spacing, still
            // fits in the window.
            if (last_button_x2 < window_visible_x2)
                ImGui.SameLine();
        }
        ImGui.PopStyleColor();
        ImGui.PopID();
        return hovered;
    }

    /// <summary>
    /// Draws image previews for visual types and a coloured text row for object types; the
    /// remaining types draw nothing and return false.
    /// </summary>
    public virtual bool DrawPreview(Vector2 previewSize, bool error = false)
    {
        bool hovered = false;
        switch (m_reflectionType)
        {
            case ModReflectionType.PROP:
            case ModReflectionType.MATERIAL:
            case ModReflectionType.AUDIOCLIP:
            case ModReflectionType.MESH:
            case ModReflectionType.PUMMELVISUALSCRIPT:
            case ModReflectionType.PUMMELPREFAB:
                {
                    DrawPreviewImage(previewSize, error);
                }
                break;
            // ImGui.Selectable toggles the passed flag when the row is clicked, so hovered becomes
            // true only on the frame it is clicked.
            case ModReflectionType.TRANSFORM:
            case ModReflectionType.GAMEOBJECT:
            case ModReflectionType.COMPONENT:
            case ModReflectionType.ANIMATORCONTROLLER:
            case ModReflectionType.AVATAR:
            case ModReflectionType.SHADER:
            case ModReflectionType.RECTTRANSFORM:
                {
                    ImGui.PushStyleColor(ImGuiCol.Text, GetColor());
                    ImGui.Selectable(IconWithColorNameType(), ref hovered);
                    ImGui.PopStyleColor();
                }
                break;
            // A texture previews itself: the shader resource view is created once and cached in
            // atlasPtr, which OnDestroy releases.
            case ModReflectionType.TEXTURE2D:
                {
                    Texture2D tex = (Texture2D)unityObjectAddressable;
                    if (atlasPtr == IntPtr.Zero)
                    {
                        atlasPtr = ImGui.GetTextureShaderResourceView(tex.GetNativeTexturePtr(), true);
                    }
                    // texelSize is (1/width, 1/height). A 256x512 texture gives (1/256, 1/512), so
                    // isHorizontal is true, aspectRatio is 0.5, and the preview is half as wide as
                    // it is tall.
                    bool isHorizontal = tex.texelSize.x > tex.texelSize.y;
                    float aspectRatio = isHorizontal ? tex.texelSize.y / tex.texelSize.x : tex.texelSize.x / tex.texelSize.y;
                    DrawPreviewImage(new Vector2(previewSize.x * (isHorizontal ? aspectRatio : 1), previewSize.y * (isHorizontal ? 1 : aspectRatio)));
                }
                break;
            // These value-type reflection kinds have no preview.
            case ModReflectionType.MINMAXCURVE:
                break;
            case ModReflectionType.MINMAXGRADIENT:
                break;
            case ModReflectionType.LAYERMASK:
                break;
            case ModReflectionType.BURST:
                break;
            case ModReflectionType.ANIMATIONCURVE:
                break;
            case ModReflectionType.RECT:
                break;
            case ModReflectionType.SERIALIZABLEGUID:
                break;
            case ModReflectionType.BOARDNODECONNECTION:
                break;
            case ModReflectionType.MODSCRIPT:
                break;
            case ModReflectionType.QUATERNION:
                break;
            case ModReflectionType.VECTOR4:
                break;
            case ModReflectionType.VOID:
                break;
        }
        return hovered;
    }

    /// <summary>
    /// Cached label text. The cache refreshes only when it is empty or the font size changed, so a
    /// new name or a new tile width alone does not refresh it.
    /// </summary>
    protected string GetShortName(Vector2 previewSize)
    {
        if (string.IsNullOrEmpty(m_shortName) || m_lastFontSize != ImGui.GetFontSize())
        {
            CalculateShortName(previewSize);
            m_labelTextSize = ImGui.CalcTextSize(m_shortName);
            m_lastFontSize = ImGui.GetFontSize();
            return m_shortName;
        }
        return m_shortName;
    }

    /// <summary>
    /// Fits the name into the tile width minus 8 pixels of padding, using ".." as the ellipsis.
    /// </summary>
    protected void CalculateShortName(Vector2 previewSize)
    {
        float extraSpacing = 8.0f;

        string elipsis = "..";
        float shortNameSize;
        string toDraw;
        float availableSize = previewSize.x - extraSpacing;
        if (ImGui.CalcTextSize(name).x >= availableSize)
        {
            for (int i = 0; i < name.Length; i++)
            {
                // Tries prefixes of growing length plus ".." and stores the first one whose
                // measured width exceeds the available width.
                toDraw = name.Substring(0, i) + elipsis;
                shortNameSize = ImGui.CalcTextSize(toDraw).x;
                if (shortNameSize > availableSize)
                {
                    m_shortName = toDraw;
                    return;
                }
            }
        }
        // Reached when the full name fits, or when no prefix measured wider; the whole name is
        // then used.
        m_shortName = name;
    }

    /// <summary>
    /// Draws one cell of an atlas texture. The source is chosen in order: the asset's own texture
    /// pointer (whole image), then the shared workshop atlas picked by atlasPtrIndex, then an
    /// external asset's runtime atlas. With none of them, nothing is drawn.
    /// </summary>
    public void DrawPreviewImage(Vector2 size, bool error = false)
    {
        Vector4 tint = Vector4.one;
        if (error)
        {
            // The error tint keeps full red and lowers green, blue and alpha, giving a faded red
            // image.
            tint = new Vector4(1.0f, 0.25f, 0.25f, 0.8f);
        }
        int index = atlasIndex;
        int gridSize = 1;

        IntPtr ptr = IntPtr.Zero;
        if (atlasPtr != IntPtr.Zero)
        {
            ptr = atlasPtr;
            index = 0;
        }
        else if (atlasPtrIndex != int.MaxValue && atlasPtrIndex >= 0 && atlasPtrIndex < WorkshopController.Instance.Assets.atlasPtrs.Length)
        {
            // On the shared atlas, an unset cell index falls back to cell 0.
            if (atlasIndex == int.MaxValue)
            {
                index = 0;
            }
            gridSize = WorkshopController.Instance.Assets.gridSizes[atlasPtrIndex];
            ptr = WorkshopController.Instance.Assets.atlasPtrs[atlasPtrIndex];
        }
        else if (GetType().IsSubclassOf(typeof(ModAssetExternal)) && ((ModAssetExternal)this).runtimeAtlas != null)
        {
            // The external runtime atlas keeps atlasIndex as the cell index.
            ptr = ((ModAssetExternal)this).runtimeAtlas.atlasPtr;
            gridSize = ((ModAssetExternal)this).runtimeAtlas.gridElements;
        }

        if (ptr != IntPtr.Zero)
        {
            Vector2 uvSize = new Vector2(1.0f / gridSize, 1.0f / gridSize);
            // Cells are read left to right and top row first. With gridSize 4 and index 5, uvSize
            // is 0.25, the column is 1 and the row is 1, so uv0 is (0.25, 0.5) and uv1 is (0.5,
            // 0.25). That gives a vertically flipped v range for the cell.
            Vector2 uv0 = new Vector2(uvSize.x * (index % gridSize), (uvSize.y) + (uvSize.y) * (index / gridSize));
            Vector4 border = Vector4.zero;
            bool pointFilter = false;
            // Point-filtered textures are drawn with point filtering so that pixel art stays
            // sharp.
            if (this is PummelTexture)
            {
                var pt = ((PummelTexture)this);
                if (pt.unityObjectAddressable != null)
                    pointFilter = ((Texture2D)pt.unityObjectAddressable).filterMode == FilterMode.Point;
            }
            ImGui.ImageEmpty(ptr, size, uv0, uv0 + new Vector2(uvSize.x, -uvSize.y), tint, border, pointFilter);
        }
    }

    /// <summary>
    /// Replaces any size tag with one chosen from the largest half-extent. For example, 0.3 is not
    /// below 0.25 but is below 0.5, giving "small"; 12 or more gives "massive".
    /// </summary>
    public void CalculateAndSetSizeTag(Bounds b)
    {
        //remove any already existing size tags
        foreach (var sizeTag in SizeTags)
        {
            // Clears every existing size tag first, so an asset never keeps two of them.
            tags.RemoveAll((tag) => tag == sizeTag);
        }

        var size = Mathf.Max(b.extents.x, b.extents.y, b.extents.z);
        for (int i = 0; i < SizeToTag.Length; i++)
        {
            if (size < SizeToTag[i])
            {
                AddTag(SizeTags[i]);
                return;
            }
        }
        // Reached only when the largest extent is at least the last threshold.
        AddTag(SizeTags[SizeTags.Length - 1]);
    }

    public bool IsImagePreview()
    {
        return m_isImagePreview;
    }
    /// <summary>
    /// Tags are compared and stored in lowercase, so "Props" and "props" count as one tag and
    /// duplicates are skipped.
    /// </summary>
    public void AddTag(string tag)
    {
        if (HasTag(tag))
        {
            return;
        }
        tags.Add(tag.ToLower());
    }

    public void AddTags(List<string> tagsToAdd)
    {
        foreach (string tag in tagsToAdd)
        {
            AddTag(tag);
        }
    }
    /// <summary>
    /// Adds a category tag by base type; it is stored lowercased, for example "props".
    /// </summary>
    public void AddAssetTypeTag()
    {
        if (GetBaseType() == typeof(Prop))
        {
            AddTag("Props");
        }
        else if (GetBaseType() == typeof(AudioClip))
        {
            AddTag("Audio");
        }
        else if (GetBaseType() == typeof(ModPrefab))
        {
            AddTag("Prefab");
        }
    }
    public List<string> GetTags()
    {
        return tags;
    }
    public bool HasTag(string tag)
    {
        return tags.Contains(tag.ToLower());
    }

    /// <summary>
    /// Releases the preview texture view that DrawPreview may have created for this asset.
    /// </summary>
    public virtual void OnDestroy(bool isRunTime)
    {
        ImGui.ReleaseTextureShaderResourceView(atlasPtr);
    }

    /// <summary>
    /// Empty hook that subclasses can override to run code when the asset is removed.
    /// </summary>
    public virtual void OnRemove(bool isRunTime)
    {
    }
}

using ModSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks a type as saveable by the mod system and supplies its editor name, icon, folder, save
/// priority and icon color. By default it is addable, allowed in all mod types, and may have
/// children.
/// </summary>
[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct )]
public class ModSerialized : Attribute
{
    public Type runtimeType;
    public string uiName;
    public string uiIcon;
    public string folder;
    public bool addable;
    public ModBehaviourLoadPriority savePriority;
    public ComponentIconColor iconColor;
    public PummelModTypeFlags modTypeFlags;
    public bool supportsChildren;

    public ModSerialized( Type runtimeType, string uiName, string uiIcon = "\uF15C", bool addable = true,
        ModBehaviourLoadPriority savePriority = ModBehaviourLoadPriority.Default, ComponentIconColor iconColor = ComponentIconColor.White,
        string folder = "Default", PummelModTypeFlags modTypeFlags = PummelModTypeFlags.All, bool supportsChildren = true )
    {
        this.runtimeType = runtimeType;
        this.uiName = uiName;
        this.uiIcon = uiIcon;
        this.addable = addable;
        this.savePriority = savePriority;
        this.iconColor = iconColor;
        this.folder = folder;
        this.modTypeFlags = modTypeFlags;
        this.supportsChildren = supportsChildren;
    }
}

/// <summary>
/// Names the inspector type that draws this component.
/// </summary>
[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct )]
public class ModCustomInspector : Attribute
{
    public Type inspectorType;

    public ModCustomInspector( Type inspectorType )
    {
        this.inspectorType = inspectorType;
    }
}

/// <summary>
/// Names the gizmo type for this component; constant and drawChildGizmo are passed along as flags.
/// </summary>
[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct )]
public class ModCustomGizmo : Attribute
{
    public Type gizmoType;
    public bool constant;
    public bool drawChildGizmo;
    public bool isSettable;

    public ModCustomGizmo( Type gizmoType, bool constant = false, bool drawChildGizmo = false, bool isSettable = true )
    {
        this.gizmoType = gizmoType;
        this.constant = constant;
        this.drawChildGizmo = drawChildGizmo;
        this.isSettable = isSettable;
    }
}

/// <summary>
/// Priority value for this component's quad gizmo.
/// </summary>
[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct )]
public class ModQuadGizmo : Attribute
{
    public int priority;

    public ModQuadGizmo( int priority = 0 )
    {
        this.priority = priority;
    }
}

[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct )]
public class ModWikiPageURL : Attribute
{
    public string url;

    public ModWikiPageURL( string url )
    {
        this.url = url;
    }
}

[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct )]
public class ModScript : Attribute
{
    public ModScript() { }
}

/// <summary>
/// Excludes a member from mod reflection; the helper properties below use it so they are not
/// treated as data.
/// </summary>
[AttributeUsage( AttributeTargets.Property | AttributeTargets.Field )]
public class ModIgnore : Attribute
{
    public ModIgnore() { }
}

[AttributeUsage( AttributeTargets.Property | AttributeTargets.Field )]
public class ModHeader : Attribute
{
    public string header;
    public bool separator;

    public ModHeader( string header, bool includeHorizontalRule = false )
    {
        this.header = header;
        this.separator = includeHorizontalRule;
    }
}

/// <summary>
/// The member stays part of the data but is not drawn in the inspector.
/// </summary>
[AttributeUsage( AttributeTargets.Property | AttributeTargets.Field )]
public class ModHideInInspector : Attribute
{
    public ModHideInInspector() { }
}

/// <summary>
/// This class can be derived from to provide additional functionality with the TaldanoModding Toolset.
/// </summary>
public class ModBehaviour : MonoBehaviour
{
    /// <summary>
    /// The collider added in the editor so that the object can be clicked.
    /// </summary>
    public enum ModClickableColliderType
    {
        None = 0,
        Sphere = 1,
        Mesh = 2,
    }

    /// <summary>
    /// The AssetReference associated with this object instance. Can be null, especially with custom parts inside the editor.
    /// </summary>
    [ModIgnore] public ModAsset AssetReference { get; set; }

    /// <summary>
    /// A custom text field that is drawn in the editor's details panel. Supports ImGui text formatting.
    /// </summary>
    [NonSerialized] protected string m_extraDetailsText = "";

    public string GetExtraDetailsText()
    {
        return m_extraDetailsText;
    }

    private ModGizmo m_curGizmo = null;

    public ModGizmo GetCurGizmo()
    {
        return m_curGizmo;
    }

    public void SetCurGizmo( ModGizmo value )
    {
        m_curGizmo = value;
    }

    /// <summary>
    /// This contains a reference to the Component of the object, not the ModBehaviour component. This is necessary when you want to set
    /// properties on the actual components that make up a part/prop behaviour. i.e. loot spawner's lootPrefab. Otherwise it can be null.
    /// </summary>
    [ModIgnore]
    public UnityEngine.Component Component
    {
        get
        {
            // m_isDestroying stops a read during teardown from running setup again, since setup
            // may add colliders.
            if ( m_component == null && !m_isDestroying )
            {
                SetupComponents();
            }
            // Falls back to this behaviour when no component is set, so the getter never returns
            // null.
            return m_component == null ? this : m_component;
        }
        set
        {
            m_component = value;
        }
    }

    public UnityEngine.Component m_component;

    // The collider on this gameobject that is used to detect mouse input
    [UnityEngine.SerializeField] protected UnityEngine.Collider m_clickableCollider = null;

    protected SerializableGuid m_guid;

    [ModHideInInspector]
    public virtual SerializableGuid guid
    {
        get { return m_guid; }
        // Setting the id registers the behaviour with the monitor again, so lookups see the new
        // id.
        set
        {
            m_guid = value;

            if ( ModBehaviourMonitor.Instance != null )
            {
                ModBehaviourMonitor.Instance.AddBehaviour( this );
            }
        }
    }

    /// <summary>
    /// A new guid is only assigned and registered while a mod is loaded.
    /// </summary>
    public ModBehaviour()
    {
        // A new id is made only when an active mod is loaded and the monitor exists. Otherwise the
        // id stays at its default until something assigns it.
        if ( WorkshopController.CurrentActiveMod != null && WorkshopController.CurrentActiveMod.IsLoaded && ModBehaviourMonitor.Instance != null )
        {
            m_guid = SerializableGuid.NewGuid();
            ModBehaviourMonitor.Instance.AddBehaviour( this );
        }
    }

    /// <summary>
    /// Unity's Awake. All derived classes MUST call base.Awake for the components to be set up.
    /// </summary>
    protected virtual void Awake()
    {
        SetupComponents();
    }

    protected virtual void Start() { }

    protected bool m_isDestroying = false;

    /// <summary>
    /// Unity's OnEnable. All derived classes MUST call base.OnEnable for clickable colliders to be properly added to objects in the editor.
    /// </summary>
    protected virtual void OnEnable()
    {
        // In editor mode the click collider follows the enabled state, so it is switched on here
        // and off again in OnDisable.
        if ( WorkshopController.CurrentActiveMod != null
            && WorkshopController.CurrentActiveMod.IsEditor )
        {
            SetState( this.enabled );
        }

        // Gizmos are registered only in the editor; OnDisable removes the same ones.
        if ( EditorSystem.Instance != null && EditorSystem.Instance.CurrentMod.IsEditor )
        {
            ModEditorQuadGizmoManager.AddQuadGizmo( this.gameObject, this );
            EditorSystem.Instance.m_sceneView.AddGizmo( this );
        }
    }

    /// <summary>
    /// Unity's OnDisable. All derived classes MUST call base.OnDisable for clickable colliders to be properly disabled to objects in the editor.
    /// </summary>
    protected virtual void OnDisable()
    {
        if ( WorkshopController.CurrentActiveMod != null
            && WorkshopController.CurrentActiveMod.IsEditor )
        {
            SetState( this.enabled );
        }

        if ( EditorSystem.Instance != null && EditorSystem.Instance.CurrentMod.IsEditor )
        {
            ModEditorQuadGizmoManager.RemoveQuadGizmo( this.gameObject, this );
            EditorSystem.Instance.m_sceneView.RemoveGizmo( GetCurGizmo() );
        }
    }

    protected virtual void SetState( bool state )
    {
        if ( m_clickableCollider != null )
        {
            m_clickableCollider.enabled = state;
        }
    }

    private void OnPostDuplicate()
    {
        // Rebuilds component references for the duplicated object.
        SetupComponents();
    }

    /// <summary>
    /// Setup references with the components of the prefab.
    /// </summary>
    public virtual void SetupComponents()
    {

    }

    /// <summary>
    /// This function sets up the clickable collider and any internal components that are needed for the specific derived class.
    /// </summary>
    public virtual void SetupComponents( ModClickableColliderType clickableColliderType = ModClickableColliderType.None )
    {
        // With the default None, any existing clickable collider is destroyed.
        UpdateClickableCollider( clickableColliderType );
    }

    public virtual void OnBeforeSerialize() { }
    public virtual void OnAfterDeserialize() { }

    /// <summary>
    /// Called when the level is finished loading.
    /// </summary>
    public virtual void OnFinishedLoad() { }

    /// <summary>
    /// Called after the level is finished loading and all instances have been created.
    /// </summary>
    public virtual void OnFinishedLoadPostPrefabInstantiate() { }

    /// <summary>
    /// Update the clickable collider type in the editor. Collider is null in game and only exists for editor use.
    /// </summary>
    protected void UpdateClickableCollider( ModClickableColliderType type, List<MeshFilter> filterOverrides = null )
    {
        // Clickable colliders exist only for editor picking, so none is made in play mode.
        if ( IsPlayMode )
        {
            return;
        }

        switch ( type )
        {
            case ModClickableColliderType.None:
                {
                    if ( m_clickableCollider != null )
                    {
                        Destroy( m_clickableCollider );
                    }
                }
                break;
            case ModClickableColliderType.Sphere:
                {
                    if ( m_clickableCollider != null )
                    {
                        Destroy( m_clickableCollider );
                    }
                    // Replaces any previous collider with a fixed 0.3 radius sphere at the
                    // object's origin.
                    m_clickableCollider = gameObject.AddComponent<SphereCollider>();
                    ( ( SphereCollider )m_clickableCollider ).radius = 0.3f;
                    ( ( SphereCollider )m_clickableCollider ).center = Vector3.zero;
                }
                break;
            case ModClickableColliderType.Mesh:
                {
                    // Uses the override filters when given; otherwise it uses all child filters,
                    // including inactive ones.
                    MeshFilter[] filters = null;

                    if ( filterOverrides != null )
                    {
                        filters = filterOverrides.ToArray();
                    }
                    else
                    {
                        filters = gameObject.GetComponentsInChildren<MeshFilter>( true );
                    }

                    foreach ( MeshFilter filter in filters )
                    {
                        // Filters on objects hidden from the hierarchy are skipped. The first
                        // visible filter wins, and the loop then stops.
                        if ( !filter.gameObject.hideFlags.HasFlag( HideFlags.HideInHierarchy ) )
                        {
                            // The collider is recreated only when there is none, it is not a mesh
                            // collider, or its mesh differs. It is added on the filter's own
                            // object, which may be a child.
                            if ( m_clickableCollider == null || !( m_clickableCollider is MeshCollider ) || filter.sharedMesh != ( ( MeshCollider )m_clickableCollider ).sharedMesh )
                            {
                                if ( m_clickableCollider != null )
                                {
                                    Destroy( m_clickableCollider );
                                }
                                m_clickableCollider = filter.gameObject.AddComponent<MeshCollider>();
                            }
                            ( ( MeshCollider )m_clickableCollider ).sharedMesh = filter.sharedMesh;
                            break;
                        }
                    }

                }
                break;
        }
    }

    public virtual void OnDestroy()
    {
        // Set first so a later read of Component does not run setup again.
        m_isDestroying = true;

        if ( m_clickableCollider != null )
        {
            Destroy( m_clickableCollider );
        }

        OutlineSource outline = gameObject.GetComponent<OutlineSource>();
        if ( outline != null )
        {
            Destroy( outline );
        }


        // Quad gizmo removal runs in every mode, not only in the editor.
        ModEditorQuadGizmoManager.RemoveQuadGizmo( gameObject, this );

        /// IMPORTANT : WE NEED TO CHECK IF THE EDITOR SYSTEM IS NULL
        if ( EditorSystem.Instance != null // exists
            && WorkshopController.CurrentActiveMod != null
            && WorkshopController.CurrentActiveMod.IsEditor )
        {
            // The behaviour is removed from the monitor only outside play mode.
            if ( !IsPlayMode )
            {
                ModBehaviourMonitor.Instance.RemoveBehaviour( this );
            }

            EditorSystem.Instance.m_sceneView.RemoveGizmo( GetCurGizmo() );

            // dual destroying because mostly everything is being added to the .Component var
            ModDestroy( Component );
        }
    }

    public void ModDestroy( System.Object comp )
    {
        // Destroys only Component subclasses, and only in editor mode; null or other objects are
        // ignored.
        if ( WorkshopController.CurrentActiveMod != null
            && WorkshopController.CurrentActiveMod.IsEditor
            && comp != null
            && comp.GetType().IsSubclassOf( typeof( Component ) ) )
        {
            Destroy( ( Component )comp );
        }
    }

    [ModIgnore]
    protected int GetIndex
    {
        get
        {
            // Position among components of the same type on this object. It returns 0 when not
            // found, the same as the first component.
            Component[] components = gameObject.GetComponents( this.GetType() );
            for ( int i = 0; i < components.Length; i++ )
            {
                if ( components[i] == this )
                {
                    return i;
                }
            }

            return 0;
        }
    }

    [ModIgnore]
    protected bool GetDisabledInEditor
    {
        // True in editor mode regardless of the enabled state, and also whenever the component is
        // disabled.
        get { return ( ( WorkshopController.CurrentActiveMod != null && WorkshopController.CurrentActiveMod.IsEditor ) || !enabled ); }
    }

    [ModIgnore]
    protected static bool IsPlayMode
    {
        // Play mode means there is no editor system, or the active mod is running.
        get { return ( EditorSystem.Instance == null ) || WorkshopController.CurrentActiveMod.IsRunTime; }
    }

    [ModIgnore]
    protected bool SettingPropertyFromLoad
    {
        get { return ModHierarchySerializer.SettingPropertiesFromLoad; }
    }

    [ModIgnore]
    protected bool IsLoadingPrefabs
    {
        get { return ModHierarchySerializer.IsLoadingPrefabs; }
    }


}

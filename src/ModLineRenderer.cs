/*
 * Turns a LineRenderer into an editable mod component and keeps a managed copy of its point list.
 * SetupComponents runs the base setup, obtains the renderer, copies its current positions into
 * m_positions and forces local space. It then syncs the enabled state and, outside play mode,
 * fills an empty first material slot with a default asset. The position and material properties
 * keep their own cached arrays, which are written through to the renderer; the other properties
 * pass straight to it.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ModWikiPageURL("https://workshop.gamemods.example/wiki/Line_Renderer_Component")]
[DisallowMultipleComponent]
[ModSerialized(typeof(LineRenderer), "Line Renderer", "\uF064", true, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Rendering", PummelModTypeFlags.All, true)]
[ModQuadGizmo(0)]
public class ModLineRenderer : ModBehaviour
{
    private LineRenderer m_lineRenderer
    {
        get => (LineRenderer)Component;
        set => Component = value;
    }
    public override void SetupComponents()
    {
        // The base setup runs before the renderer is fetched and adds a sphere-shaped clickable
        // collider.
        base.SetupComponents(ModClickableColliderType.Sphere);
        m_lineRenderer = gameObject.GetOrAddRenderer<LineRenderer>(0, !enabled);

        // Increment positions as to not create error below
        m_positions = new Vector3[m_lineRenderer.positionCount];

        // Stored positions in the line renderer
        m_lineRenderer.GetPositions(m_positions);
        // Setup always resets to local space, so points are read relative to this object's
        // transform unless UseWorldSpace is changed afterwards.
        m_lineRenderer.useWorldSpace = false;

        // SetState runs only here because it dereferences m_lineRenderer, which holds a value only
        // from this point on.
        SetState(enabled);

        // Setup some defaults
        if (!IsPlayMode)
        {
            // Example: a null array gets a new one-element array. A two-element array whose first
            // entry is null keeps its second material, and only slot 0 is replaced.
            if (Materials == null || Materials.Length == 0 || Materials[0] == null)
            {
                Material[] materials = Materials;
                if (materials == null || materials.Length == 0)
                {
                    materials = new Material[1];
                }
                // The default material is looked up by a fixed asset id, and the resulting object
                // is cast to Material.
                materials[0] = (Material)WorkshopController.Instance.Assets.GetAssetWithGuid((SerializableGuid)"8ad426dd-d997-42e4-852f-2ce57970dcfe").unityObjectAddressable;
                // Assigning through the property writes to the renderer's sharedMaterials and
                // refreshes the cached array.
                Materials = materials;
            }
        }
    }

    protected override void SetState(bool state)
    {
        base.SetState(state);
        m_lineRenderer.enabled = state;
    }

    /// <summary>
    /// Starts as an empty array, so Positions reads as empty before setup. Setup replaces it with
    /// an array sized to the renderer's point count.
    /// </summary>
    Vector3[] m_positions = new Vector3[0];

    #region Inspector Vareables
    public Vector3[] Positions
    {
        get => m_positions;
        set
        {
            // The same array is stored and sent to the renderer. Editing its elements later
            // changes only the cached copy, until Positions is assigned again.
            m_positions = value;
            // The point count is set before SetPositions so the renderer ends up with exactly
            // Length points. For example, assigning 3 vectors to a 5-point line leaves 3 points.
            m_lineRenderer.positionCount = m_positions.Length;
            m_lineRenderer.SetPositions(m_positions);
        }
    }

    public bool Loop
    {
        get => m_lineRenderer.loop;
        set => m_lineRenderer.loop = value;
    }

    public bool UseWorldSpace
    {
        get => m_lineRenderer.useWorldSpace;
        set => m_lineRenderer.useWorldSpace = value;
    }

    public float StartWidth
    {
        get => m_lineRenderer.startWidth;
        set => m_lineRenderer.startWidth = value;
    }

    public float EndWidth
    {
        get => m_lineRenderer.endWidth;
        set => m_lineRenderer.endWidth = value;
    }

    public int CornerVertices
    {
        get => m_lineRenderer.numCornerVertices;
        set => m_lineRenderer.numCornerVertices = value;
    }

    public int EndVertices
    {
        get => m_lineRenderer.numCapVertices;
        set => m_lineRenderer.numCapVertices = value;
    }

    public Color StartColor
    {
        get => m_lineRenderer.startColor;
        set => m_lineRenderer.startColor = value;
    }

    public Color EndColor
    {
        get => m_lineRenderer.endColor;
        set => m_lineRenderer.endColor = value;
    }

    public enum ModLineAlignment
    {
        View = 0,
        TransformZ = 1,
    }

    /// <summary>
    /// The enum values match LineAlignment by number, so a direct cast maps View to 0 and
    /// TransformZ to 1.
    /// </summary>
    public ModLineAlignment Alignment
    {
        get => (ModLineAlignment)m_lineRenderer.alignment;
        set => m_lineRenderer.alignment = (LineAlignment)value;
    }

    public LineTextureMode TextureMode
    {
        get => m_lineRenderer.textureMode;
        set => m_lineRenderer.textureMode = value;
    }

    Material[] tempMats;
    public Material[] Materials
    {
        // The first read copies sharedMaterials into tempMats, and later reads return that cache.
        // Material changes made directly on the renderer are not seen here, while assignments
        // through this property update both the cache and the renderer.
        get => tempMats == null ? tempMats = ((Renderer)m_lineRenderer).sharedMaterials : tempMats;
        set => ((Renderer)m_lineRenderer).sharedMaterials = tempMats = value;
    }

    public ShadowCastingMode CastShadows
    {
        get => ((Renderer)m_lineRenderer).shadowCastingMode;
        set => ((Renderer)m_lineRenderer).shadowCastingMode = value;
    }

    public bool ReceiveShadows
    {
        get => ((Renderer)m_lineRenderer).receiveShadows;
        set => ((Renderer)m_lineRenderer).receiveShadows = value;
    }
    #endregion
}

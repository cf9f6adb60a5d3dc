/*
 * Renders a prop asset as a mesh with tinted materials and, at run time, a chosen collider.
 * Assigning a prop sets the mesh and builds base materials from a static cache shared by all
 * props. In that cache, each source material maps to one copy with standard shaders swapped for
 * the decal shader. SetColor then clones those base materials for each prop and tints them,
 * switching standard-shader materials between opaque and transparent by alpha; custom materials
 * bypass both the cache and the tint. SetupComponents must run before the setters because they use
 * the filter and renderer it fetches, and its first run replays the prop and tint setters.
 */
using System;
using System.Collections.Generic;
using Pummel;
using UnityEngine;
using UnityEngine.Rendering;

[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.gamewiki.example/wiki/Prop_Component")]
[ModSerialized(typeof(ModProp), "Prop", "\uF1BB", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Cyan, "Rendering", PummelModTypeFlags.All, true)]
[ModCustomGizmo(typeof(ModPropGizmo), false, true)]
[ModCustomInspector(typeof(ModPropInspector))]
[ModAPI(null)]
public class ModProp : ModRenderer
{
    /// <summary>
    /// Empties the shared cache, so later material updates build fresh copies. Renderers keep the
    /// copies they already hold.
    /// </summary>
    public static void ClearGlobalMatCache()
    {
        m_globalMatCache.Clear();
    }
    /// <summary>
    /// Keyed by the prop's source material. One copy per source is shared by every prop using it,
    /// so these copies are never tinted or destroyed for a single prop.
    /// </summary>
    public static readonly Dictionary<Material, Material> m_globalMatCache = new Dictionary<Material, Material>();
    [SerializeField] private Prop m_prop;
    [SerializeField] private Color m_color = Color.white;
    [SerializeField] private PropCollisionType m_collisionType = PropCollisionType.Mesh;
    [SerializeField] private Material[] m_customMaterials;
    /// <summary>
    /// True once SetupComponents has replayed the prop and tint setters. It is not serialized, so
    /// each new instance starts with it false.
    /// </summary>
    [NonSerialized] private bool setup;
    public Component m_collider;
    private MeshRenderer m_renderer;
    private MeshFilter m_filter;

    /// <summary>
    /// m_baseMats are the shared cached copies set on the renderer. m_instanceMats are this prop's
    /// own tinted clones of them, built lazily by SetColor.
    /// </summary>
    [NonSerialized] private Material[] m_baseMats;
    [NonSerialized] private Material[] m_instanceMats;

    public Prop prop
    {
        get => m_prop;
        set
        {
            if (value != null)
            {
                // Before setup, the mesh and materials are rebuilt even for the same prop, which
                // lets SetupComponents apply the serialized prop by assigning it to itself. A null
                // value is stored without touching the mesh.
                if (!setup || m_prop == null || m_prop != value)
                {
                    m_filter.sharedMesh = value.mesh;
                    UpdateClickableCollider(ModClickableColliderType.Mesh);
                    UpdateMaterials(value.mats);

                    // Only a GameObject that still has Unity's default name takes the prop's name.
                    if (gameObject.name == "GameObject")
                        gameObject.name = value.name;
                }
            }

            m_prop = value;
        }
    }

    /// <summary>
    /// True when the array has at least one non-null entry. An array of only nulls counts as not
    /// custom.
    /// </summary>
    public bool IsUsingCustomMaterials()
    {
        if (m_customMaterials == null || m_customMaterials.Length == 0)
            return false;

        for (int i = 0; i < m_customMaterials.Length; i++)
        {
            if (m_customMaterials[i] != null)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the material source in order: custom materials if any, then the argument, then the
    /// prop's own list. Null entries are dropped before caching.
    /// </summary>
    private void UpdateMaterials(Material[] materials = null)
    {
        bool isCustom = IsUsingCustomMaterials();
        if (isCustom)
            materials = m_customMaterials;
        else if (materials == null && prop != null && prop.mats != null)
        {
            materials = prop.mats;
            tintColor = m_color;
        }

        if (materials == null)
            return;

        List<Material> streamlinedMats = new List<Material>();
        for (int i = 0; i < materials.Length; i++)
        {
            if (materials[i] != null)
                streamlinedMats.Add(materials[i]);
        }

        if (isCustom)
            m_renderer.sharedMaterials = m_customMaterials;
        else
        {
            // Each source material maps to one cached copy created on first use, so props sharing
            // a material also share the copy.
            Material[] oldMats = new Material[streamlinedMats.Count];
            for (int i = 0; i < streamlinedMats.Count; i++)
            {
                if (streamlinedMats[i] == null)
                    continue;

                if (!m_globalMatCache.TryGetValue(streamlinedMats[i], out Material newMat))
                {
                    newMat = new Material(streamlinedMats[i]);
                    if (IsStandard(newMat.shader.name))
                        newMat.shader = GameManager.DecalShader;
                    m_globalMatCache.Add(streamlinedMats[i], newMat);
                }

                oldMats[i] = newMat;
            }

            m_renderer.materials = oldMats;
            m_baseMats = m_renderer.sharedMaterials;
        }

        // The old clones were made from the previous base materials, so they are destroyed and
        // SetColor will clone the new ones.
        if (m_instanceMats != null)
        {
            foreach (var mat in m_instanceMats)
                Destroy(mat);

            m_instanceMats = null;
        }

        // Setting m_color to white first makes SetColor see a change, so the saved tint is
        // reapplied to the new materials; for example, red goes to white and back to red. A white
        // tint after setup finds no change, and the renderer keeps the plain base materials.
        Color backup = m_color;
        m_color = Color.white;
        tintColor = backup;
    }

    public static bool IsStandard(string name)
    {
        return name == "Standard" || name == "Standard (Specular setup)" || name == "Standard Decal Receiver";
    }

    public Color tintColor
    {
        get => m_color;
        set
        {
            // SetColor runs before m_color is stored because it compares the new color against the
            // old one to skip repeats.
            SetColor(value);
            m_color = value;
        }
    }

    public PropCollisionType collisionType
    {
        get => m_collisionType;
        set
        {
            m_collisionType = value;
            UpdateCollider();
        }
    }

    public ShadowCastingMode shadowCastingMode
    {
        get => m_renderer.shadowCastingMode;
        set => m_renderer.shadowCastingMode = value;
    }

    public Material[] customMaterials
    {
        get => m_customMaterials;
        set
        {
            m_customMaterials = value;
            UpdateMaterials();
        }
    }

    public Bounds GetBounds()
    {
        if (m_filter != null && m_filter.sharedMesh != null)
            return m_filter.sharedMesh.bounds;

        return new Bounds();
    }

    public Mesh GetMesh()
    {
        return m_filter.sharedMesh;
    }

    private void OnPostDuplicate()
    {
        SetupComponents();
    }

    /// <summary>
    /// Acts only at run time. Switching between Box, Mesh and Sphere destroys a collider of another
    /// type before getting or adding the new one, and None makes no change.
    /// </summary>
    private void UpdateCollider()
    {
        if (WorkshopController.CurrentActiveMod.IsRunTime)
        {
            switch (collisionType)
            {
                case PropCollisionType.None:
                    {
                        break;
                    }

                case PropCollisionType.Box:
                    {
                        if (m_collider != null && !(m_collider is BoxCollider))
                            Destroy(m_collider);
                        m_collider = gameObject.GetOrAddComponent<BoxCollider>(GetIndex);
                        break;
                    }

                case PropCollisionType.Mesh:
                    {
                        if (m_collider != null && !(m_collider is MeshCollider))
                            Destroy(m_collider);
                        m_collider = gameObject.GetOrAddComponent<MeshCollider>(GetIndex);
                        break;
                    }

                case PropCollisionType.Sphere:
                    {
                        if (m_collider != null && !(m_collider is SphereCollider))
                            Destroy(m_collider);
                        m_collider = gameObject.GetOrAddComponent<SphereCollider>(GetIndex);
                        break;
                    }
            }
        }
    }

    public void SetClickableColliderState(bool active)
    {
        if (m_clickableCollider != null)
            m_clickableCollider.enabled = active;
    }

    /// <summary>
    /// The first call assigns prop and tintColor to themselves to run their setters. Prop goes
    /// first because SetColor returns early until the base materials exist.
    /// </summary>
    public override void SetupComponents()
    {
        m_filter = gameObject.GetOrAddComponent<MeshFilter>(GetIndex);
        m_renderer = gameObject.GetOrAddRenderer<MeshRenderer>(GetIndex, !enabled);

        if (!setup)
        {
            prop = prop;
            tintColor = tintColor;
            setup = true;
        }

        SetState(enabled);
        SetupComponents(ModClickableColliderType.Mesh);
    }

    private void SetColor(Color newColor)
    {
        // Skips until UpdateMaterials has set base materials. It runs when the color changes, or
        // unconditionally before setup completes.
        if (m_renderer == null || m_baseMats == null)
            return;

        if (newColor != m_color || !setup)
        {
            bool custom = IsUsingCustomMaterials();

            if (!custom)
            {
                if (m_instanceMats == null)
                {
                    // Clones are made once per base material and reused for later color changes.
                    m_instanceMats = new Material[m_baseMats.Length];
                    for (int i = 0; i < m_baseMats.Length; i++)
                    {
                        m_instanceMats[i] = new Material(m_baseMats[i]);

                        if (m_instanceMats[i] != null && IsStandard(m_instanceMats[i].shader.name))
                            m_instanceMats[i].shader = GameManager.DecalShader;
                    }
                }

                for (int i = 0; i < m_instanceMats.Length; i++)
                {
                    m_instanceMats[i].color = newColor;

                    if (m_instanceMats[i].HasProperty("_Color"))
                        m_instanceMats[i].SetColor("_Color", newColor);

                    if (m_instanceMats[i].HasProperty("_TintColor"))
                        m_instanceMats[i].SetColor("_TintColor", newColor);

                    if (IsStandard(m_instanceMats[i].shader.name))
                    {
                        // Standard shader _Mode 3 is Transparent: premultiplied blending, no depth
                        // writes and queue 3000. This is skipped when the material is already mode
                        // 3 with a queue of at least 2900; for example, alpha 0.5 on an opaque
                        // material switches it.
                        if (newColor.a != 1f)
                        {
                            if (m_instanceMats[i].GetFloat("_Mode") != 3 || m_instanceMats[i].renderQueue < 2900)
                            {
                                m_instanceMats[i].SetFloat("_Mode", 3f);
                                m_instanceMats[i].SetInt("_SrcBlend", (int)BlendMode.One);
                                m_instanceMats[i].SetInt("_DstBlend", (int)BlendMode.OneMinusSrcAlpha);
                                m_instanceMats[i].SetInt("_ZWrite", 0);
                                m_instanceMats[i].DisableKeyword("_ALPHATEST_ON");
                                m_instanceMats[i].DisableKeyword("_ALPHABLEND_ON");
                                m_instanceMats[i].EnableKeyword("_ALPHAPREMULTIPLY_ON");
                                m_instanceMats[i].renderQueue = 3000;
                            }
                        }
                        else if (m_instanceMats[i].GetFloat("_Mode") != 0 || m_instanceMats[i].renderQueue >= 0)
                        {
                            // Full alpha returns the material to opaque mode 0 with depth writes.
                            // A queue of -1 hands the draw order back to the shader.
                            m_instanceMats[i].SetFloat("_Mode", 0f);
                            m_instanceMats[i].SetInt("_DstBlend", (int)BlendMode.Zero);
                            m_instanceMats[i].SetInt("_ZWrite", 1);
                            m_instanceMats[i].DisableKeyword("_ALPHAPREMULTIPLY_ON");
                            m_instanceMats[i].renderQueue = -1;
                        }
                    }
                }

                m_renderer.sharedMaterials = m_instanceMats;
                // Flags the dynamic GI environment to refresh after the colors change.
                GameManager.UpdateDynamicGIEnvironment = true;
            }
            else
            {
                m_renderer.sharedMaterials = custom ? m_customMaterials : m_baseMats;
            }
        }
    }

    /// <summary>
    /// Only this prop's clones are destroyed. The cached base copies are shared and left alone.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        if (m_instanceMats != null)
        {
            foreach (var mat in m_instanceMats)
                Destroy(mat);
        }

        ModDestroy(m_filter);
        ModDestroy(m_renderer);
        ModDestroy(m_collider);
    }

    /// <summary>
    /// Keeps the renderer and any outline on this object enabled in step with the behaviour.
    /// </summary>
    protected override void SetState(bool state)
    {
        base.SetState(state);
        m_renderer.enabled = state;

        OutlineSource outlineComponent = GetComponent<OutlineSource>();
        if (outlineComponent != null)
            outlineComponent.enabled = state;
    }
}

/*
 * Holds the settings for a mesh and material bake. MasterBaker carries the atlas, swatch, sampling
 * and shader options, plus a list of material combinations. BakeGroup holds named sets of
 * BakeTarget entries. Each BakeTarget pairs a source mesh and materials with per-submesh
 * SubMeshSettings and an optional baked mesh. GetUniqueMaterialIndex looks up a material array in
 * the stored combination list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MasterBaker", menuName = "MasterBaker")]
public class MasterBaker : ScriptableObject
{
    /// <summary>
    /// Returns the position of the first stored combination equal to mats: same length and the same
    /// Material in every slot, compared in order, so {A, B} does not match {B, A}. When no entry
    /// matches, 0 is returned.
    /// </summary>
    public int GetUniqueMaterialIndex(Material[] mats)
    {
        for (int i = 0; i < uniqueMaterialCombos.Count; i++)
        {
            // Checking length first skips combinations of other sizes and keeps the mats[j] read
            // within bounds.
            if (uniqueMaterialCombos[i].Length == mats.Length)
            {
                // isUnique stays true only while every slot agrees, so here it marks an exact
                // match.
                bool isUnique = true;
                for (int j = 0; j < uniqueMaterialCombos[i].Length; j++)
                {
                    if (uniqueMaterialCombos[i][j] != mats[j])
                    {
                        isUnique = false;
                        break;
                    }
                }
                if (isUnique)
                {
                    return i;
                }
            }
        }
        return 0;
    }

    public int atlasSize = 4096;
    public int atlasPadding = 2;
    public int samplePadding = 2;
    public float minTriangleArea = 1f;
    public float smoothness;
    public float metallic;
    public SampleScaleType sampleScaleType = SampleScaleType.Max;
    public float maxEmissionValue = 5f;
    public Material[] masterMats = new Material[] { };
    public int swatchSize = 256;
    public int swatchElementSize = 4;
    public BakeGroup[] bakeGroups = new BakeGroup[] { };
    public Shader[] targetShaders = new Shader[] { };
    public bool forceOverwrite = false;
    public int targetGroupIndex = 0;
    /// <summary>
    /// A position in this list is the value GetUniqueMaterialIndex hands back.
    /// </summary>
    [SerializeField] public List<Material[]> uniqueMaterialCombos = new List<Material[]>();
    public int halfSwatchElementSize = 2;
}

[System.Serializable]
public class BakeGroup
{
    public bool folded = false;
    public string name = "Default Group";
    [SerializeField] public BakeTarget[] targets = new BakeTarget[] { };
    public string searchText = "";
}

[System.Serializable]
public class BakeTarget
{
    public BakeTargetType type;
    public bool forceRename = false;
    public string name = "";
    /// <summary>
    /// Falls back from the explicit name to the mesh's name, then to "Empty"; for example, an empty
    /// name with a mesh called Rock yields Rock.
    /// </summary>
    public string Name
    {
        get
        {
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }
            if (mesh != null)
            {
                return mesh.name;
            }
            return "Empty";
        }
    }
    public Mesh mesh;
    public bool saveInResources;
    public Material[] mats = new Material[] { };
    public bool readWriteEnabled = false;
    public Mesh bakedMesh;
    /// <summary>
    /// Array creation fills its single slot with default field values, not the constructor's, so
    /// texScale is 0 and sampleEdits is null until set.
    /// </summary>
    public SubMeshSettings[] subMeshSettings = new SubMeshSettings[1];
    public bool addBoneWeights = false;
    public BoneWeight boneWeight = new BoneWeight();
    public BoneWeight1 boneWeight1 = new BoneWeight1();

    #region Inspector Foldouts
    public bool toggle = false;
    public bool subMeshSettingsToggle = false;
    public bool materialsToggle = false;
    #endregion
}

[System.Serializable]
public struct SubMeshSettings
{
    public float texScale;
    public bool retopologize;
    public bool forceColorSample;
    public float emissiveIntensity;
    public SampleEdit[] sampleEdits;
    public bool grass;
    public bool reverse;
    public float windPower;
    public float windPeriod;
    public float windSpeed;
    public bool sampleEditsToggle;

    /// <summary>
    /// Sets emissive intensity to 1 and wind power, period and speed to 2.5, 1.5 and 0.2, with
    /// every flag off and no sample edits.
    /// </summary>
    public SubMeshSettings(float texScale)
    {
        this.texScale = texScale;
        this.retopologize = false;
        this.forceColorSample = false;
        this.emissiveIntensity = 1f;
        this.sampleEdits = new SampleEdit[] { };
        this.grass = false;
        this.reverse = false;
        this.windPower = 2.5f;
        this.windPeriod = 1.5f;
        this.windSpeed = 0.2f;
        this.sampleEditsToggle = false;
    }
}

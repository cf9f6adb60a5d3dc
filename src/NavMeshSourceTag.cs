/*
 * Keeps global lists of the meshes and terrains on enabled tagged objects and turns them into
 * NavMesh build sources. Each component registers its own MeshFilter and Terrain while enabled and
 * withdraws them on disable, and Collect rebuilds a caller's source list from whatever is
 * registered at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The negative order runs this OnEnable ahead of scripts with a higher execution order, so these
/// objects are registered before those scripts collect sources.
/// </summary>
[DefaultExecutionOrder(-200)]
public class NavMeshSourceTag : MonoBehaviour {
    /// <summary>
    /// Static, so shared by every instance; an object carrying both a MeshFilter and a Terrain sits
    /// in both lists.
    /// </summary>
    public static List<MeshFilter> m_Meshes = new List<MeshFilter>();
    public static List<Terrain> m_Terrains = new List<Terrain>();

    void OnEnable () {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null) {
            m_Meshes.Add(meshFilter);
        }

        Terrain terrain = GetComponent<Terrain>();
        if (terrain != null) {
            m_Terrains.Add(terrain);
        }
    }

    void OnDisable () {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null) {
            m_Meshes.Remove(meshFilter);
        }

        Terrain terrain = GetComponent<Terrain>();
        if (terrain != null) {
            m_Terrains.Remove(terrain);
        }
    }

    /// <summary>
    /// Clears sources first, so the result holds only what is registered now; destroyed entries and
    /// mesh filters without a shared mesh are skipped, and every source gets area 0.
    /// </summary>
    public static void Collect (ref List<NavMeshBuildSource> sources) {
        sources.Clear();

        for (int i = 0; i < m_Meshes.Count; i++) {
            MeshFilter meshFilter = m_Meshes[i];
            if (meshFilter == null) {
                continue;
            }

            Mesh mesh = meshFilter.sharedMesh;
            if (mesh == null) {
                continue;
            }

            NavMeshBuildSource source = new NavMeshBuildSource();
            source.shape = NavMeshBuildSourceShape.Mesh;
            source.sourceObject = mesh;
            source.transform = meshFilter.transform.localToWorldMatrix;
            source.area = 0;
            sources.Add(source);
        }

        for (int i = 0; i < m_Terrains.Count; i++) {
            Terrain terrain = m_Terrains[i];
            if (terrain == null) {
                continue;
            }

            NavMeshBuildSource source = new NavMeshBuildSource();
            source.shape = NavMeshBuildSourceShape.Terrain;
            source.sourceObject = terrain.terrainData;
            // Terrain sources take only the position; rotation and scale stay at identity.
            source.transform = Matrix4x4.TRS(terrain.transform.position, Quaternion.identity, Vector3.one);
            source.area = 0;
            sources.Add(source);
        }
    }
}

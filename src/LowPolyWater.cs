using UnityEngine;

/// <summary>
/// A flat water surface built as a grid of width by height cells of cellSize, centred on the
/// object.
/// </summary>
public class LowPolyWater : MonoBehaviour
{
    public int width = 10;
    public int height = 10;
    public float cellSize = 1f;

    private MeshFilter m_meshFilter;

    public MeshRenderer MeshRenderer { get; private set; }

    public void Init()
    {
        m_meshFilter = gameObject.GetOrAddComponent<MeshFilter>(0);
        MeshRenderer = gameObject.GetOrAddComponent<MeshRenderer>(0);
    }

    public void BuildMesh()
    {
        // One vertex more than cells on each axis. A 10 × 10 grid has 11 × 11 = 121 vertices and
        // 600 triangle indices.
        Vector3[] vertices = new Vector3[(width + 1) * (height + 1)];
        Vector2[] uv = new Vector2[vertices.Length];
        // Half the grid's size, so the grid is centred on the object. With 10 cells of 1, x runs
        // from −5 to 5.
        Vector3 offset = new Vector3(width * cellSize, 0f, height * cellSize) * 0.5f;
        for (int z = 0; z <= height; z++)
        {
            for (int x = 0; x <= width; x++)
            {
                int i = z * (width + 1) + x;
                vertices[i] = new Vector3(x * cellSize, 0f, z * cellSize) - offset;
                // A zero width or height would divide by zero, so its uv axis stays 0.
                uv[i] = new Vector2(width == 0 ? 0 : (float)x / width, height == 0 ? 0 : (float)z / height);
            }
        }

        int[] triangles = new int[width * height * 6];
        for (int z = 0, t = 0; z < height; z++)
        {
            for (int x = 0; x < width; x++, t += 6)
            {
                int i = z * (width + 1) + x;
                // Two triangles per cell. Each winds clockwise seen from above, so its faces point
                // up in Unity.
                triangles[t] = i;
                triangles[t + 1] = i + width + 1;
                triangles[t + 2] = i + 1;
                triangles[t + 3] = i + 1;
                triangles[t + 4] = i + width + 1;
                triangles[t + 5] = i + width + 2;
            }
        }

        Mesh mesh = new Mesh { name = "LowPolyWater" };
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        // Init must have run first, or m_meshFilter is null.
        m_meshFilter.sharedMesh = mesh;
    }

    public void SetMaterial(Material material)
    {
        MeshRenderer.sharedMaterial = material;
    }
}

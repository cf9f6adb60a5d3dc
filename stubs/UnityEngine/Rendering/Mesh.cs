// Stand-in for UnityEngine's Mesh: keeps real vertex, index and sub-mesh data, computes bounds and normals (the engine is not here).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        [Serializable]
        private sealed class SubMesh
        {
            public int[] Indices = new int[0];
            public MeshTopology Topology = MeshTopology.Triangles;
        }

        private Vector3[] m_vertices = new Vector3[0];
        private Vector3[] m_normals = new Vector3[0];
        private Vector4[] m_tangents = new Vector4[0];
        private Color[] m_colors = new Color[0];
        private readonly Vector4[][] m_uvs = new Vector4[8][];
        private BoneWeight[] m_boneWeights = new BoneWeight[0];
        private Matrix4x4[] m_bindposes = new Matrix4x4[0];
        private List<SubMesh> m_subMeshes = new List<SubMesh> { new SubMesh() };
        private Bounds m_bounds;

        // The filter that made this copy through MeshFilter.mesh, if any.
        internal MeshFilter m_instanceOwner;

        public Mesh()
        {
            for (int i = 0; i < m_uvs.Length; i++)
                m_uvs[i] = new Vector4[0];
        }

        public IndexFormat indexFormat { get; set; } = IndexFormat.UInt16;

        /// <summary>
        /// This is always true here, even after UploadMeshData(true). In Unity, that call makes the
        /// mesh unreadable.
        /// </summary>
        public bool isReadable => true;

        public int vertexCount => m_vertices.Length;

        public Bounds bounds
        {
            get => m_bounds;
            set => m_bounds = value;
        }

        public Vector3[] vertices
        {
            get => (Vector3[])m_vertices.Clone();
            set => m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
        }

        public Vector3[] normals
        {
            get => (Vector3[])m_normals.Clone();
            set => m_normals = value != null ? (Vector3[])value.Clone() : new Vector3[0];
        }

        public Vector4[] tangents
        {
            get => (Vector4[])m_tangents.Clone();
            set => m_tangents = value != null ? (Vector4[])value.Clone() : new Vector4[0];
        }

        public Color[] colors
        {
            get => (Color[])m_colors.Clone();
            set => m_colors = value != null ? (Color[])value.Clone() : new Color[0];
        }

        public Color32[] colors32
        {
            get
            {
                Color32[] result = new Color32[m_colors.Length];
                for (int i = 0; i < m_colors.Length; i++)
                    result[i] = new Color32(B(m_colors[i].r), B(m_colors[i].g), B(m_colors[i].b), B(m_colors[i].a));
                return result;
            }
            set
            {
                m_colors = new Color[value != null ? value.Length : 0];
                for (int i = 0; i < m_colors.Length; i++)
                    m_colors[i] = new Color(value[i].r / 255f, value[i].g / 255f, value[i].b / 255f, value[i].a / 255f);
            }
        }

        private static byte B(float v)
        {
            return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        }

        public Vector2[] uv { get => GetUV2(0); set => SetUV2(0, value); }
        public Vector2[] uv2 { get => GetUV2(1); set => SetUV2(1, value); }
        public Vector2[] uv3 { get => GetUV2(2); set => SetUV2(2, value); }
        public Vector2[] uv4 { get => GetUV2(3); set => SetUV2(3, value); }

        private Vector2[] GetUV2(int channel)
        {
            Vector4[] src = m_uvs[channel];
            Vector2[] result = new Vector2[src.Length];
            for (int i = 0; i < src.Length; i++)
                result[i] = new Vector2(src[i].x, src[i].y);
            return result;
        }

        private void SetUV2(int channel, Vector2[] value)
        {
            int n = value != null ? value.Length : 0;
            Vector4[] dst = new Vector4[n];
            for (int i = 0; i < n; i++)
                dst[i] = new Vector4(value[i].x, value[i].y, 0f, 0f);
            m_uvs[channel] = dst;
        }

        public BoneWeight[] boneWeights
        {
            get => (BoneWeight[])m_boneWeights.Clone();
            set => m_boneWeights = value != null ? (BoneWeight[])value.Clone() : new BoneWeight[0];
        }

        public Matrix4x4[] bindposes
        {
            get => (Matrix4x4[])m_bindposes.Clone();
            set => m_bindposes = value != null ? (Matrix4x4[])value.Clone() : new Matrix4x4[0];
        }

        public int subMeshCount
        {
            get => m_subMeshes.Count;
            set
            {
                if (value < 0)
                    throw new ArgumentException("A mesh cannot have " + value + " sub meshes.");
                while (m_subMeshes.Count < value)
                    m_subMeshes.Add(new SubMesh());
                if (m_subMeshes.Count > value)
                    m_subMeshes.RemoveRange(value, m_subMeshes.Count - value);
            }
        }

        /// <summary>All triangle sub-meshes' indices, one after another.</summary>
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (SubMesh s in m_subMeshes)
                    if (s.Topology == MeshTopology.Triangles)
                        all.AddRange(s.Indices);
                return all.ToArray();
            }
            set
            {
                m_subMeshes = new List<SubMesh> { new SubMesh { Indices = value != null ? (int[])value.Clone() : new int[0] } };
                RecalculateBounds();
            }
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            m_vertices = inVertices.ToArray();
        }

        public void SetVertices(Vector3[] inVertices)
        {
            vertices = inVertices;
        }

        public void GetVertices(List<Vector3> vertices)
        {
            vertices.Clear();
            vertices.AddRange(m_vertices);
        }

        public void SetNormals(List<Vector3> inNormals)
        {
            m_normals = inNormals.ToArray();
        }

        public void SetNormals(Vector3[] inNormals)
        {
            normals = inNormals;
        }

        public void GetNormals(List<Vector3> normals)
        {
            normals.Clear();
            normals.AddRange(m_normals);
        }

        public void SetTangents(List<Vector4> inTangents)
        {
            m_tangents = inTangents.ToArray();
        }

        public void SetColors(List<Color> inColors)
        {
            m_colors = inColors.ToArray();
        }

        public void SetColors(List<Color32> inColors)
        {
            colors32 = inColors.ToArray();
        }

        public void GetColors(List<Color> colors)
        {
            colors.Clear();
            colors.AddRange(m_colors);
        }

        public void SetUVs(int channel, List<Vector2> uvs)
        {
            SetUV2(channel, uvs.ToArray());
        }

        public void SetUVs(int channel, Vector2[] uvs)
        {
            SetUV2(channel, uvs);
        }

        public void SetUVs(int channel, List<Vector3> uvs)
        {
            Vector4[] dst = new Vector4[uvs.Count];
            for (int i = 0; i < dst.Length; i++)
                dst[i] = new Vector4(uvs[i].x, uvs[i].y, uvs[i].z, 0f);
            m_uvs[channel] = dst;
        }

        public void SetUVs(int channel, List<Vector4> uvs)
        {
            m_uvs[channel] = uvs.ToArray();
        }

        public void GetUVs(int channel, List<Vector2> uvs)
        {
            uvs.Clear();
            uvs.AddRange(GetUV2(channel));
        }

        public void GetUVs(int channel, List<Vector4> uvs)
        {
            uvs.Clear();
            uvs.AddRange(m_uvs[channel]);
        }

        private SubMesh GetSubMesh(int submesh)
        {
            if (submesh < 0 || submesh >= m_subMeshes.Count)
                throw new IndexOutOfRangeException("The mesh has " + m_subMeshes.Count + " sub meshes; there is no sub mesh " + submesh + ".");
            return m_subMeshes[submesh];
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            SetTriangles(triangles, submesh, true, 0);
        }

        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds)
        {
            SetTriangles(triangles, submesh, calculateBounds, 0);
        }

        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds, int baseVertex)
        {
            SetIndices(triangles, MeshTopology.Triangles, submesh, calculateBounds, baseVertex);
        }

        public void SetTriangles(List<int> triangles, int submesh)
        {
            SetTriangles(triangles.ToArray(), submesh, true, 0);
        }

        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds)
        {
            SetTriangles(triangles.ToArray(), submesh, calculateBounds, 0);
        }

        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds, int baseVertex)
        {
            SetTriangles(triangles.ToArray(), submesh, calculateBounds, baseVertex);
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            SetIndices(indices, topology, submesh, true, 0);
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds)
        {
            SetIndices(indices, topology, submesh, calculateBounds, 0);
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds, int baseVertex)
        {
            SubMesh s = GetSubMesh(submesh);
            int[] copy = new int[indices != null ? indices.Length : 0];
            // Indices are stored without any check here, and so are those given to the triangles
            // setter. Unity rejects indices that reach past the vertex count and logs an error.
            for (int i = 0; i < copy.Length; i++)
                copy[i] = indices[i] + baseVertex;
            s.Indices = copy;
            s.Topology = topology;
            if (calculateBounds)
                RecalculateBounds();
        }

        public void SetIndices(List<int> indices, MeshTopology topology, int submesh, bool calculateBounds, int baseVertex)
        {
            SetIndices(indices.ToArray(), topology, submesh, calculateBounds, baseVertex);
        }

        public void SetIndices(List<int> indices, MeshTopology topology, int submesh)
        {
            SetIndices(indices.ToArray(), topology, submesh, true, 0);
        }

        public int[] GetTriangles(int submesh)
        {
            SubMesh s = GetSubMesh(submesh);
            return s.Topology == MeshTopology.Triangles ? (int[])s.Indices.Clone() : new int[0];
        }

        public void GetTriangles(List<int> triangles, int submesh)
        {
            triangles.Clear();
            triangles.AddRange(GetTriangles(submesh));
        }

        public int[] GetIndices(int submesh)
        {
            return (int[])GetSubMesh(submesh).Indices.Clone();
        }

        public MeshTopology GetTopology(int submesh)
        {
            return GetSubMesh(submesh).Topology;
        }

        public uint GetIndexCount(int submesh)
        {
            return (uint)GetSubMesh(submesh).Indices.Length;
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool keepVertexLayout)
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_tangents = new Vector4[0];
            m_colors = new Color[0];
            for (int i = 0; i < m_uvs.Length; i++)
                m_uvs[i] = new Vector4[0];
            m_boneWeights = new BoneWeight[0];
            foreach (SubMesh s in m_subMeshes)
                s.Indices = new int[0];
            m_bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_vertices[0];
            Vector3 max = m_vertices[0];
            for (int i = 1; i < m_vertices.Length; i++)
            {
                Vector3 v = m_vertices[i];
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            m_bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>Per-vertex normals from the area-weighted normals of the triangles that use each vertex.</summary>
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[m_vertices.Length];
            foreach (SubMesh s in m_subMeshes)
            {
                if (s.Topology != MeshTopology.Triangles)
                    continue;
                int[] idx = s.Indices;
                for (int i = 0; i + 2 < idx.Length; i += 3)
                {
                    int a = idx[i], b = idx[i + 1], c = idx[i + 2];
                    if (a < 0 || b < 0 || c < 0 || a >= sums.Length || b >= sums.Length || c >= sums.Length)
                        continue;
                    Vector3 n = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
                    sums[a] += n;
                    sums[b] += n;
                    sums[c] += n;
                }
            }
            for (int i = 0; i < sums.Length; i++)
                sums[i] = sums[i].normalized;
            m_normals = sums;
        }

        /// <summary>A deep copy of every channel, index list and the bounds.</summary>
        internal Mesh CloneInternal()
        {
            Mesh copy = new Mesh();
            copy.indexFormat = indexFormat;
            copy.m_vertices = (Vector3[])m_vertices.Clone();
            copy.m_normals = (Vector3[])m_normals.Clone();
            copy.m_tangents = (Vector4[])m_tangents.Clone();
            copy.m_colors = (Color[])m_colors.Clone();
            for (int i = 0; i < m_uvs.Length; i++)
                copy.m_uvs[i] = (Vector4[])m_uvs[i].Clone();
            copy.m_boneWeights = (BoneWeight[])m_boneWeights.Clone();
            copy.m_bindposes = (Matrix4x4[])m_bindposes.Clone();
            copy.m_subMeshes = new List<SubMesh>();
            foreach (SubMesh s in m_subMeshes)
                copy.m_subMeshes.Add(new SubMesh { Indices = (int[])s.Indices.Clone(), Topology = s.Topology });
            copy.m_bounds = m_bounds;
            return copy;
        }

        public void MarkDynamic()
        {
        }

        /// <summary>
        /// This does nothing in this stub. In Unity, passing true frees the CPU copy of the mesh
        /// data, so later reads of it fail.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable)
        {
        }
    }
}

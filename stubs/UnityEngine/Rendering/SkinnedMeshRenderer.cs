// Stand-in for UnityEngine's SkinnedMeshRenderer: keeps its mesh, bones and settings; BakeMesh copies the mesh as it stands (no skinning is simulated) (the engine is not here).
namespace UnityEngine
{
    public partial class SkinnedMeshRenderer : Renderer
    {
        private Transform[] m_bones = new Transform[0];

        public Mesh sharedMesh { get; set; }

        public Transform rootBone { get; set; }

        public Transform[] bones
        {
            get => (Transform[])m_bones.Clone();
            set => m_bones = value != null ? (Transform[])value.Clone() : new Transform[0];
        }

        public SkinQuality quality { get; set; } = SkinQuality.Auto;

        public bool updateWhenOffscreen { get; set; }

        internal override Bounds LocalBoundsInternal => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>Writes the mesh in its bind pose into <paramref name="mesh"/>.</summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.Clear();
            if (sharedMesh == null)
                return;
            Mesh source = sharedMesh;
            mesh.vertices = source.vertices;
            mesh.normals = source.normals;
            mesh.tangents = source.tangents;
            mesh.colors = source.colors;
            mesh.uv = source.uv;
            mesh.uv2 = source.uv2;
            mesh.subMeshCount = source.subMeshCount;
            for (int i = 0; i < source.subMeshCount; i++)
                mesh.SetIndices(source.GetIndices(i), source.GetTopology(i), i, false, 0);
            mesh.RecalculateBounds();
        }
    }
}

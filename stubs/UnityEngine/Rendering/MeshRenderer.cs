// Stand-in for UnityEngine's MeshRenderer (the engine is not here).
namespace UnityEngine
{
    public partial class MeshRenderer : Renderer
    {
        internal override Bounds LocalBoundsInternal
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
        }
    }
}

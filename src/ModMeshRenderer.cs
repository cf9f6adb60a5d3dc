/// <summary>
/// Shows a prop on the object; a ModMeshCollider on the same object links to it and takes a copy
/// of its prop.
/// </summary>
public class ModMeshRenderer : ModBehaviour
{
    private ModMeshCollider m_linkedCollider;
    private Prop m_mesh;

    public Prop mesh
    {
        get => m_mesh;
        set
        {
            m_mesh = value;
            if (m_linkedCollider != null)
            {
                m_linkedCollider.LinkToMeshRenderer(this);
            }
        }
    }

    public void LinkToMeshCollider(ModMeshCollider collider)
    {
        m_linkedCollider = collider;
    }
}

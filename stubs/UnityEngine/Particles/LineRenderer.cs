// Stand-in for UnityEngine's LineRenderer (the engine is not here).
namespace UnityEngine
{
    /// <summary>Draws a line through points; draws nothing here and keeps its points and settings.</summary>
    public partial class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        [SerializeField] private bool m_UseWorldSpace = true;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;
        [SerializeField] private int m_NumCornerVertices;
        [SerializeField] private int m_NumCapVertices;
        [SerializeField] private LineAlignment m_Alignment = LineAlignment.View;
        [SerializeField] private LineTextureMode m_TextureMode = LineTextureMode.Stretch;

        /// <summary>Resizing keeps the points that remain; new points are at zero.</summary>
        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                System.Array.Resize(ref m_Positions, value);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("The line has no point " + index + " to set.");
                return;
            }
            m_Positions[index] = position;
        }

        /// <summary>Sets as many points as both the line and the array have.</summary>
        public void SetPositions(Vector3[] positions)
        {
            int count = System.Math.Min(positions.Length, m_Positions.Length);
            System.Array.Copy(positions, m_Positions, count);
        }

        /// <summary>Copies as many points as fit into the array; returns how many were copied.</summary>
        public int GetPositions(Vector3[] positions)
        {
            int count = System.Math.Min(positions.Length, m_Positions.Length);
            System.Array.Copy(m_Positions, positions, count);
            return count;
        }

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }
        /// <summary>
        /// These vertex counts, like alignment and textureMode below, are only stored in this stub.
        /// Unity uses them to build the line's mesh: corner vertices round the joins and cap
        /// vertices round the two ends. Nothing is built here.
        /// </summary>
        public int numCornerVertices { get { return m_NumCornerVertices; } set { m_NumCornerVertices = value; } }
        public int numCapVertices { get { return m_NumCapVertices; } set { m_NumCapVertices = value; } }
        public LineAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public LineTextureMode textureMode { get { return m_TextureMode; } set { m_TextureMode = value; } }
    }
}

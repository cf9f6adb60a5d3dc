// Stand-in for UnityEngine's RectTransform (the engine is not here).
namespace UnityEngine
{
    // A Transform with a rectangle. The rectangle comes from the anchors (fractions of the parent's
    // rectangle), the size delta and the pivot, as in the engine. anchoredPosition is read from and
    // written to localPosition, so moving the transform moves the rectangle.
    public partial class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set
            {
                Vector2 position = anchoredPosition;
                m_AnchorMin = value;
                anchoredPosition = position;
            }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set
            {
                Vector2 position = anchoredPosition;
                m_AnchorMax = value;
                anchoredPosition = position;
            }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set
            {
                Vector2 position = anchoredPosition;
                m_Pivot = value;
                anchoredPosition = position;
            }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set
            {
                Vector2 position = anchoredPosition;
                m_SizeDelta = value;
                anchoredPosition = position;
            }
        }

        // The pivot's position relative to the anchor reference point.
        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 local = localPosition;
                Vector2 reference = AnchorReferencePoint();
                return new Vector2(local.x - reference.x, local.y - reference.y);
            }
            set
            {
                Vector3 local = localPosition;
                Vector2 reference = AnchorReferencePoint();
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, local.z);
            }
        }

        // The lower left corner relative to the lower left anchor.
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set { SetCorners(value, offsetMax); }
        }

        // The upper right corner relative to the upper right anchor.
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set { SetCorners(offsetMin, value); }
        }

        // The two corners give the size, and with the pivot between them, the position.
        private void SetCorners(Vector2 lowerLeft, Vector2 upperRight)
        {
            m_SizeDelta = upperRight - lowerLeft;
            anchoredPosition = lowerLeft + Vector2.Scale(m_SizeDelta, m_Pivot);
        }

        // The rectangle in local space: its origin is the pivot.
        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentRect().size;
                float width = parentSize.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float height = parentSize.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentRect().size;
            Vector2 delta = m_SizeDelta;
            if (axis == Axis.Horizontal)
                delta.x = size - parentSize.x * (m_AnchorMax.x - m_AnchorMin.x);
            else
                delta.y = size - parentSize.y * (m_AnchorMax.y - m_AnchorMin.y);
            sizeDelta = delta;
        }

        // The parent's rectangle, or an empty one when the parent is a plain Transform.
        private Rect ParentRect()
        {
            RectTransform parentRect = parent as RectTransform;
            return parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
        }

        // Where the anchors put the pivot in the parent's space when anchoredPosition is zero.
        private Vector2 AnchorReferencePoint()
        {
            Rect parentRect = ParentRect();
            float x = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float y = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(parentRect.x + parentRect.width * x, parentRect.y + parentRect.height * y);
        }
    }
}

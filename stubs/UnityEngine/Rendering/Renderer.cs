// Stand-in for UnityEngine's Renderer: keeps its materials (instancing on first .material access, like the engine), property block and settings; nothing is drawn (the engine is not here).
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        private Material[] m_sharedMaterials = new Material[0];
        private MaterialPropertyBlock m_propertyBlock;

        public bool enabled { get; set; } = true;

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public bool receiveShadows { get; set; } = true;

        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; } = MotionVectorGenerationMode.Object;

        public Material sharedMaterial
        {
            get => m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null;
            set
            {
                if (m_sharedMaterials.Length == 0)
                    m_sharedMaterials = new Material[1];
                m_sharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_sharedMaterials.Clone();
            set
            {
                m_sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
            }
        }

        /// <summary>The first material, copied for this renderer on first access (the copy then stays).</summary>
        public Material material
        {
            get
            {
                if (m_sharedMaterials.Length == 0)
                    return null;
                InstantiateAt(0);
                return m_sharedMaterials[0];
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_sharedMaterials.Length; i++)
                    InstantiateAt(i);
                return (Material[])m_sharedMaterials.Clone();
            }
            set => sharedMaterials = value;
        }

        private void InstantiateAt(int index)
        {
            // A material this renderer copied for itself stays; any other is copied once.
            Material source = m_sharedMaterials[index];
            if (source == null || ReferenceEquals(source.m_instanceOwner, this))
                return;
            Material copy = new Material(source);
            copy.name = source.name + " (Instance)";
            copy.m_instanceOwner = this;
            m_sharedMaterials[index] = copy;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                m_propertyBlock = null;
                return;
            }
            m_propertyBlock = new MaterialPropertyBlock();
            properties.CopyTo(m_propertyBlock);
        }

        /// <summary>
        /// The index is ignored, so one block covers every material; Unity keeps a separate block
        /// for each material index.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            SetPropertyBlock(properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (m_propertyBlock != null)
                m_propertyBlock.CopyTo(dest);
            else
                dest.Clear();
        }

        /// <summary>The local bounds this renderer draws; world bounds are computed from them.</summary>
        internal virtual Bounds LocalBoundsInternal => new Bounds(Vector3.zero, Vector3.zero);

        internal virtual Transform BoundsTransformInternal => transform;

        /// <summary>World-space axis-aligned box around the drawn geometry.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBoundsInternal;
                Transform t = BoundsTransformInternal;
                Vector3 c = local.center, e = local.extents;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3(
                        c.x + ((i & 1) != 0 ? e.x : -e.x),
                        c.y + ((i & 2) != 0 ? e.y : -e.y),
                        c.z + ((i & 4) != 0 ? e.z : -e.z));
                    Vector3 w = t.TransformPoint(corner);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }
}

// Stand-in for UnityEngine's ParticleSystem.ShapeModule (the engine is not here).
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        [SerializeField] internal ShapeData m_Shape = new ShapeData();

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        /// <summary>The stored values of the shape module.</summary>
        [System.Serializable]
        internal partial struct ShapeData
        {
            public bool enabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float angle = 25f;
            public float radius = 1f;
            public float radiusThickness = 1f;
            public Vector3 boxThickness = Vector3.zero;
            public float arc = 360f;
            public ParticleSystemShapeMultiModeValue arcMode = ParticleSystemShapeMultiModeValue.Random;
            public float arcSpread = 0f;
            public MinMaxCurve arcSpeed = new MinMaxCurve(1f);
            public float length = 5f;
            public float donutRadius = 0.2f;
            public Vector3 position = Vector3.zero;
            public Vector3 rotation = Vector3.zero;
            public Vector3 scale = Vector3.one;
            public bool alignToDirection = false;
            public float randomDirectionAmount = 0f;
            public float sphericalDirectionAmount = 0f;
            public float randomPositionAmount = 0f;

            public ShapeData()
            {
            }
        }

        /// <summary>
        /// The volume or surface particles are emitted from. A handle on the system: reading or writing a
        /// property reads or writes the system's stored value. Nothing is simulated.
        /// </summary>
        public partial struct ShapeModule
        {
            internal ParticleSystem m_ParticleSystem;

            internal ShapeModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_Shape.enabled; }
                set { m_ParticleSystem.m_Shape.enabled = value; }
            }

            public ParticleSystemShapeType shapeType
            {
                get { return m_ParticleSystem.m_Shape.shapeType; }
                set { m_ParticleSystem.m_Shape.shapeType = value; }
            }

            public float angle
            {
                get { return m_ParticleSystem.m_Shape.angle; }
                set { m_ParticleSystem.m_Shape.angle = value; }
            }

            public float radius
            {
                get { return m_ParticleSystem.m_Shape.radius; }
                set { m_ParticleSystem.m_Shape.radius = value; }
            }

            public float radiusThickness
            {
                get { return m_ParticleSystem.m_Shape.radiusThickness; }
                set { m_ParticleSystem.m_Shape.radiusThickness = value; }
            }

            public Vector3 boxThickness
            {
                get { return m_ParticleSystem.m_Shape.boxThickness; }
                set { m_ParticleSystem.m_Shape.boxThickness = value; }
            }

            public float arc
            {
                get { return m_ParticleSystem.m_Shape.arc; }
                set { m_ParticleSystem.m_Shape.arc = value; }
            }

            public ParticleSystemShapeMultiModeValue arcMode
            {
                get { return m_ParticleSystem.m_Shape.arcMode; }
                set { m_ParticleSystem.m_Shape.arcMode = value; }
            }

            public float arcSpread
            {
                get { return m_ParticleSystem.m_Shape.arcSpread; }
                set { m_ParticleSystem.m_Shape.arcSpread = value; }
            }

            public MinMaxCurve arcSpeed
            {
                get { return m_ParticleSystem.m_Shape.arcSpeed; }
                set { m_ParticleSystem.m_Shape.arcSpeed = value; }
            }

            public float length
            {
                get { return m_ParticleSystem.m_Shape.length; }
                set { m_ParticleSystem.m_Shape.length = value; }
            }

            public float donutRadius
            {
                get { return m_ParticleSystem.m_Shape.donutRadius; }
                set { m_ParticleSystem.m_Shape.donutRadius = value; }
            }

            public Vector3 position
            {
                get { return m_ParticleSystem.m_Shape.position; }
                set { m_ParticleSystem.m_Shape.position = value; }
            }

            public Vector3 rotation
            {
                get { return m_ParticleSystem.m_Shape.rotation; }
                set { m_ParticleSystem.m_Shape.rotation = value; }
            }

            public Vector3 scale
            {
                get { return m_ParticleSystem.m_Shape.scale; }
                set { m_ParticleSystem.m_Shape.scale = value; }
            }

            public bool alignToDirection
            {
                get { return m_ParticleSystem.m_Shape.alignToDirection; }
                set { m_ParticleSystem.m_Shape.alignToDirection = value; }
            }

            public float randomDirectionAmount
            {
                get { return m_ParticleSystem.m_Shape.randomDirectionAmount; }
                set { m_ParticleSystem.m_Shape.randomDirectionAmount = value; }
            }

            public float sphericalDirectionAmount
            {
                get { return m_ParticleSystem.m_Shape.sphericalDirectionAmount; }
                set { m_ParticleSystem.m_Shape.sphericalDirectionAmount = value; }
            }

            public float randomPositionAmount
            {
                get { return m_ParticleSystem.m_Shape.randomPositionAmount; }
                set { m_ParticleSystem.m_Shape.randomPositionAmount = value; }
            }
        }
    }
}

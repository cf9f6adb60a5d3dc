// Stand-in for UnityEngine's Camera: keeps its settings and computes its projection and the world/viewport/screen conversions from its transform (the engine is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        private bool m_hasCustomProjection;
        private Matrix4x4 m_customProjection;
        private float m_aspect = -1f;
        private Rect m_rect = new Rect(0f, 0f, 1f, 1f);

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public bool usePhysicalProperties { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>The camera currently rendering; nothing renders here, so it is null.</summary>
        public static Camera current => null;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in ActiveCameras())
                    if (cam.CompareTag("MainCamera"))
                        return cam;
                return null;
            }
        }

        public static Camera[] allCameras => ActiveCameras().ToArray();

        private static List<Camera> ActiveCameras()
        {
            List<Camera> result = new List<Camera>();
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                if (cam != null && cam.isActiveAndEnabled)
                    result.Add(cam);
            return result;
        }

        /// <summary>Normalized viewport rectangle.</summary>
        public Rect rect
        {
            get => m_rect;
            set => m_rect = value;
        }

        private float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;

        private float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public Rect pixelRect
        {
            get
            {
                float xMin = Mathf.Clamp01(m_rect.x), yMin = Mathf.Clamp01(m_rect.y);
                float xMax = Mathf.Clamp01(m_rect.x + m_rect.width), yMax = Mathf.Clamp01(m_rect.y + m_rect.height);
                float w = TargetWidth, h = TargetHeight;
                return new Rect(xMin * w, yMin * h, Math.Max(0f, xMax - xMin) * w, Math.Max(0f, yMax - yMin) * h);
            }
            set
            {
                float w = TargetWidth, h = TargetHeight;
                m_rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public int pixelWidth => (int)Math.Round(pixelRect.width);

        public int pixelHeight => (int)Math.Round(pixelRect.height);

        /// <summary>There is no dynamic resolution here, so the scaled size is the pixel size.</summary>
        public int scaledPixelWidth => pixelWidth;

        public int scaledPixelHeight => pixelHeight;

        public float aspect
        {
            get
            {
                if (m_aspect > 0f)
                    return m_aspect;
                Rect pr = pixelRect;
                return pr.height > 0f ? pr.width / pr.height : 1f;
            }
            set => m_aspect = value;
        }

        public Matrix4x4 projectionMatrix
        {
            get => m_hasCustomProjection ? m_customProjection : BuiltProjection();
            set
            {
                m_customProjection = value;
                m_hasCustomProjection = true;
            }
        }

        private Matrix4x4 BuiltProjection()
        {
            Matrix4x4 m = new Matrix4x4();
            float near = nearClipPlane, far = farClipPlane, asp = aspect;
            if (orthographic)
            {
                m.m00 = 1f / (orthographicSize * asp);
                m.m11 = 1f / orthographicSize;
                m.m22 = -2f / (far - near);
                m.m23 = -(far + near) / (far - near);
                m.m33 = 1f;
            }
            else
            {
                float f = 1f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
                m.m00 = f / asp;
                m.m11 = f;
                m.m22 = -(far + near) / (far - near);
                m.m23 = -2f * far * near / (far - near);
                m.m32 = -1f;
            }
            return m;
        }

        /// <summary>World to camera space (camera space looks down -z, as in the engine).</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Transform t = transform;
                Vector3 p = t.position, r = t.right, u = t.up, f = t.forward;
                Matrix4x4 m = new Matrix4x4();
                m.m00 = r.x; m.m01 = r.y; m.m02 = r.z; m.m03 = -Vector3.Dot(r, p);
                m.m10 = u.x; m.m11 = u.y; m.m12 = u.z; m.m13 = -Vector3.Dot(u, p);
                m.m20 = -f.x; m.m21 = -f.y; m.m22 = -f.z; m.m23 = Vector3.Dot(f, p);
                m.m33 = 1f;
                return m;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
            Matrix4x4 p = projectionMatrix;
            // Camera space is (x, y, -z); project with the 4x4 matrix.
            float cx = p.m00 * x + p.m01 * y - p.m02 * z + p.m03;
            float cy = p.m10 * x + p.m11 * y - p.m12 * z + p.m13;
            float cw = p.m30 * x + p.m31 * y - p.m32 * z + p.m33;
            if (Math.Abs(cw) < 1e-7f)
                cw = cw < 0f ? -1e-7f : 1e-7f;
            return new Vector3((cx / cw + 1f) * 0.5f, (cy / cw + 1f) * 0.5f, z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3(pr.width != 0f ? (position.x - pr.x) / pr.width : 0f, pr.height != 0f ? (position.y - pr.y) / pr.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        /// <summary>The world point at viewport (x, y) and distance z in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float ndcX = position.x * 2f - 1f, ndcY = position.y * 2f - 1f, z = position.z;
            float x, y;
            if (orthographic)
            {
                x = ndcX * orthographicSize * aspect;
                y = ndcY * orthographicSize;
            }
            else
            {
                float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
                x = ndcX * z * h * aspect;
                y = ndcY * z * h;
            }
            Transform t = transform;
            return t.position + t.right * x + t.up * y + t.forward * z;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : (origin - transform.position).normalized;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        /// <summary>Nothing is drawn; a target texture is only cleared to the background color.</summary>
        public void Render()
        {
            if (targetTexture == null)
                return;
            // Skybox also fills the texture with backgroundColor, since no skybox is drawn here.
            // Unity draws the skybox instead.
            if (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox)
            {
                Color[] pixels = new Color[targetTexture.width * targetTexture.height];
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = backgroundColor;
                targetTexture.WritePixelsInternal(pixels);
            }
        }
    }
}

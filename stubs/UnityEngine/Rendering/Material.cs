// Stand-in for UnityEngine's Material: keeps its shader, property values by name, keywords, tags and render queue (the engine is not here).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public partial class Material : Object
    {
        private Shader m_shader;
        private Dictionary<int, float> m_floats = new Dictionary<int, float>();
        private Dictionary<int, Vector4> m_vectors = new Dictionary<int, Vector4>();
        private Dictionary<int, Texture> m_textures = new Dictionary<int, Texture>();
        private Dictionary<int, Matrix4x4> m_matrices = new Dictionary<int, Matrix4x4>();
        private Dictionary<int, float[]> m_floatArrays = new Dictionary<int, float[]>();
        private List<string> m_keywords = new List<string>();
        private Dictionary<string, string> m_tags = new Dictionary<string, string>();
        private int m_renderQueue = -1;

        // The renderer that made this copy through Renderer.material, if any.
        internal Renderer m_instanceOwner;

        protected Material()
        {
            m_shader = Shader.Find("Standard");
        }

        public Material(Shader shader)
        {
            m_shader = shader;
        }

        public Material(Material source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            m_shader = source.m_shader;
            name = source.name;
            CopyFrom(source);
        }

        /// <summary>Nothing renders here; the pass is reported as set.</summary>
        public bool SetPass(int pass)
        {
            return true;
        }

        private void CopyFrom(Material source)
        {
            m_floats = new Dictionary<int, float>(source.m_floats);
            m_vectors = new Dictionary<int, Vector4>(source.m_vectors);
            m_textures = new Dictionary<int, Texture>(source.m_textures);
            m_matrices = new Dictionary<int, Matrix4x4>(source.m_matrices);
            m_floatArrays = new Dictionary<int, float[]>();
            foreach (KeyValuePair<int, float[]> pair in source.m_floatArrays)
                m_floatArrays[pair.Key] = (float[])pair.Value.Clone();
            m_keywords = new List<string>(source.m_keywords);
            m_tags = new Dictionary<string, string>(source.m_tags);
            m_renderQueue = source.m_renderQueue;
        }

        public Shader shader
        {
            get => m_shader;
            set => m_shader = value;
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset("_MainTex");
            set => SetTextureOffset("_MainTex", value);
        }

        public Vector2 mainTextureScale
        {
            get => GetTextureScale("_MainTex");
            set => SetTextureScale("_MainTex", value);
        }

        /// <summary>-1 means "the shader's queue", as in the engine.</summary>
        public int renderQueue
        {
            get => m_renderQueue >= 0 ? m_renderQueue : (m_shader != null ? m_shader.renderQueue : 2000);
            set => m_renderQueue = value;
        }

        public string[] shaderKeywords
        {
            get => m_keywords.ToArray();
            set
            {
                m_keywords.Clear();
                if (value != null)
                    foreach (string k in value)
                        if (!string.IsNullOrEmpty(k) && !m_keywords.Contains(k))
                            m_keywords.Add(k);
            }
        }

        private Shader.PropertyInfo Declared(int nameID)
        {
            return m_shader != null ? m_shader.FindProperty(nameID) : null;
        }

        public bool HasProperty(string name)
        {
            return HasProperty(Shader.PropertyToID(name));
        }

        public bool HasProperty(int nameID)
        {
            return Declared(nameID) != null || m_floats.ContainsKey(nameID) || m_vectors.ContainsKey(nameID)
                || m_textures.ContainsKey(nameID) || m_matrices.ContainsKey(nameID) || m_floatArrays.ContainsKey(nameID);
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_floats[nameID] = value; }

        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID)
        {
            float value;
            if (m_floats.TryGetValue(nameID, out value))
                return value;
            Shader.PropertyInfo p = Declared(nameID);
            return p != null ? p.DefaultFloat : 0f;
        }

        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_vectors[nameID] = new Vector4(value.r, value.g, value.b, value.a); }

        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID)
        {
            Vector4 v = GetVector(nameID);
            return new Color(v.x, v.y, v.z, v.w);
        }

        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_vectors[nameID] = value; }

        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID)
        {
            Vector4 value;
            if (m_vectors.TryGetValue(nameID, out value))
                return value;
            Shader.PropertyInfo p = Declared(nameID);
            return p != null ? p.DefaultVector : new Vector4(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_textures[nameID] = value; }

        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID)
        {
            Texture value;
            return m_textures.TryGetValue(nameID, out value) ? value : null;
        }

        private Vector4 GetST(string name)
        {
            Vector4 st;
            return m_vectors.TryGetValue(Shader.PropertyToID(name + "_ST"), out st) ? st : new Vector4(1f, 1f, 0f, 0f);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            m_vectors[Shader.PropertyToID(name + "_ST")] = new Vector4(st.x, st.y, value.x, value.y);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            m_vectors[Shader.PropertyToID(name + "_ST")] = new Vector4(value.x, value.y, st.z, st.w);
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector4 st = GetST(name);
            return new Vector2(st.z, st.w);
        }

        public Vector2 GetTextureScale(string name)
        {
            Vector4 st = GetST(name);
            return new Vector2(st.x, st.y);
        }

        public void SetMatrix(string name, Matrix4x4 value) { SetMatrix(Shader.PropertyToID(name), value); }
        public void SetMatrix(int nameID, Matrix4x4 value) { m_matrices[nameID] = value; }

        public Matrix4x4 GetMatrix(string name) { return GetMatrix(Shader.PropertyToID(name)); }
        public Matrix4x4 GetMatrix(int nameID)
        {
            Matrix4x4 value;
            return m_matrices.TryGetValue(nameID, out value) ? value : Matrix4x4.identity;
        }

        public void SetFloatArray(string name, float[] values) { SetFloatArray(Shader.PropertyToID(name), values); }
        public void SetFloatArray(int nameID, float[] values) { m_floatArrays[nameID] = (float[])values.Clone(); }
        public void SetFloatArray(string name, List<float> values) { SetFloatArray(Shader.PropertyToID(name), values.ToArray()); }

        public void EnableKeyword(string keyword)
        {
            if (!m_keywords.Contains(keyword))
                m_keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            m_keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return m_keywords.Contains(keyword);
        }

        public void SetOverrideTag(string tag, string val)
        {
            if (string.IsNullOrEmpty(val))
                m_tags.Remove(tag);
            else
                m_tags[tag] = val;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null)
                throw new ArgumentNullException(nameof(mat));
            CopyFrom(mat);
        }
    }
}

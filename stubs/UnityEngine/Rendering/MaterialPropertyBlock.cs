// Stand-in for UnityEngine's MaterialPropertyBlock: keeps the values set on it by property name (the engine is not here).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class MaterialPropertyBlock
    {
        private readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Vector4> m_vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> m_textures = new Dictionary<int, Texture>();
        private readonly Dictionary<int, Matrix4x4> m_matrices = new Dictionary<int, Matrix4x4>();

        public bool isEmpty => m_floats.Count == 0 && m_vectors.Count == 0 && m_textures.Count == 0 && m_matrices.Count == 0;

        public void Clear()
        {
            m_floats.Clear();
            m_vectors.Clear();
            m_textures.Clear();
            m_matrices.Clear();
        }

        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.Clear();
            foreach (KeyValuePair<int, float> p in m_floats) other.m_floats[p.Key] = p.Value;
            foreach (KeyValuePair<int, Vector4> p in m_vectors) other.m_vectors[p.Key] = p.Value;
            foreach (KeyValuePair<int, Texture> p in m_textures) other.m_textures[p.Key] = p.Value;
            foreach (KeyValuePair<int, Matrix4x4> p in m_matrices) other.m_matrices[p.Key] = p.Value;
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID)
        {
            float value;
            return m_floats.TryGetValue(nameID, out value) ? value : 0f;
        }

        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }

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
            return m_vectors.TryGetValue(nameID, out value) ? value : new Vector4(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_textures[nameID] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID)
        {
            Texture value;
            return m_textures.TryGetValue(nameID, out value) ? value : null;
        }

        public void SetMatrix(string name, Matrix4x4 value) { SetMatrix(Shader.PropertyToID(name), value); }
        public void SetMatrix(int nameID, Matrix4x4 value) { m_matrices[nameID] = value; }
        public Matrix4x4 GetMatrix(string name) { return GetMatrix(Shader.PropertyToID(name)); }
        public Matrix4x4 GetMatrix(int nameID)
        {
            Matrix4x4 value;
            return m_matrices.TryGetValue(nameID, out value) ? value : Matrix4x4.identity;
        }
    }
}

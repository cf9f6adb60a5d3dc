// Stand-in for UnityEngine's Shader: a named placeholder; the built-in Standard shader declares its public property table (the engine is not here).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed partial class Shader : Object
    {
        internal sealed class PropertyInfo
        {
            public string Name;
            public string Description;
            public ShaderPropertyType Type;
            public string[] Attributes;
            public Vector2 Range;
            public Vector4 DefaultVector;
            public float DefaultFloat;
        }

        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        private static readonly List<string> s_names = new List<string>();
        private static readonly Dictionary<string, Shader> s_found = new Dictionary<string, Shader>();
        private static readonly Dictionary<int, float> s_globalFloats = new Dictionary<int, float>();
        private static readonly PropertyInfo[] s_none = new PropertyInfo[0];
        private static PropertyInfo[] s_standard;

        private Shader()
        {
        }

        /// <summary>Returns the shader of that name (one placeholder per name).</summary>
        public static Shader Find(string name)
        {
            if (name == null)
                return null;
            lock (s_found)
            {
                Shader shader;
                if (!s_found.TryGetValue(name, out shader) || shader == null)
                {
                    // Any name, including one no shader has, gives a placeholder here; Unity's
                    // Shader.Find returns null for a name it cannot find.
                    shader = new Shader();
                    shader.name = name;
                    s_found[name] = shader;
                }
                return shader;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (s_ids)
            {
                int id;
                if (!s_ids.TryGetValue(name, out id))
                {
                    id = s_names.Count + 1;
                    s_ids[name] = id;
                    s_names.Add(name);
                }
                return id;
            }
        }

        internal static string IDToName(int id)
        {
            lock (s_ids)
                return id >= 1 && id <= s_names.Count ? s_names[id - 1] : null;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            SetGlobalFloat(PropertyToID(name), value);
        }

        public static void SetGlobalFloat(int nameID, float value)
        {
            s_globalFloats[nameID] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            return GetGlobalFloat(PropertyToID(name));
        }

        public static float GetGlobalFloat(int nameID)
        {
            float value;
            return s_globalFloats.TryGetValue(nameID, out value) ? value : 0f;
        }

        /// <summary>
        /// Always 2000 here; Unity reports the queue the shader declares, such as 3000 for
        /// transparent shaders.
        /// </summary>
        public int renderQueue => 2000;

        internal PropertyInfo[] Properties
        {
            get
            {
                switch (name)
                {
                    case "Standard":
                    case "Standard Decal Receiver":
                        return StandardProperties();
                    // Every other shader reports no properties here, whatever Unity's version of
                    // it declares.
                    default:
                        return s_none;
                }
            }
        }

        internal PropertyInfo FindProperty(int nameID)
        {
            string propName = IDToName(nameID);
            foreach (PropertyInfo p in Properties)
                if (p.Name == propName)
                    return p;
            return null;
        }

        public int GetPropertyCount()
        {
            return Properties.Length;
        }

        private PropertyInfo At(int propertyIndex)
        {
            PropertyInfo[] props = Properties;
            if (propertyIndex < 0 || propertyIndex >= props.Length)
                throw new ArgumentOutOfRangeException(nameof(propertyIndex), "The shader has " + GetPropertyCount() + " properties; there is no property " + propertyIndex + ".");
            return props[propertyIndex];
        }

        public string GetPropertyName(int propertyIndex)
        {
            return At(propertyIndex).Name;
        }

        public int GetPropertyNameId(int propertyIndex)
        {
            return PropertyToID(At(propertyIndex).Name);
        }

        public ShaderPropertyType GetPropertyType(int propertyIndex)
        {
            return At(propertyIndex).Type;
        }

        public string GetPropertyDescription(int propertyIndex)
        {
            return At(propertyIndex).Description;
        }

        public string[] GetPropertyAttributes(int propertyIndex)
        {
            return (string[])At(propertyIndex).Attributes.Clone();
        }

        /// <summary>The declared Range; a placeholder shader that lacks the property answers 0..1.</summary>
        public Vector2 GetPropertyRangeLimits(int propertyIndex)
        {
            PropertyInfo[] props = Properties;
            if (propertyIndex < 0 || propertyIndex >= props.Length)
                return new Vector2(0f, 1f);
            PropertyInfo p = props[propertyIndex];
            if (p.Type != ShaderPropertyType.Range)
                throw new ArgumentException("Shader property " + propertyIndex + " has no range limits.");
            return p.Range;
        }

        public int FindPropertyIndex(string propertyName)
        {
            PropertyInfo[] props = Properties;
            for (int i = 0; i < props.Length; i++)
                if (props[i].Name == propertyName)
                    return i;
            return -1;
        }

        private static PropertyInfo P(string name, string description, ShaderPropertyType type, float def, float min = 0f, float max = 0f, params string[] attributes)
        {
            return new PropertyInfo { Name = name, Description = description, Type = type, DefaultFloat = def, Range = new Vector2(min, max), Attributes = attributes };
        }

        private static PropertyInfo C(string name, string description, float r, float g, float b, float a)
        {
            return new PropertyInfo { Name = name, Description = description, Type = ShaderPropertyType.Color, DefaultVector = new Vector4(r, g, b, a), Attributes = new string[0] };
        }

        private static PropertyInfo T(string name, string description, params string[] attributes)
        {
            return new PropertyInfo { Name = name, Description = description, Type = ShaderPropertyType.Texture, Attributes = attributes };
        }

        // The public properties of the engine's built-in Standard shader, in declaration order.
        private static PropertyInfo[] StandardProperties()
        {
            if (s_standard == null)
            {
                s_standard = new[]
                {
                    C("_Color", "Color", 1f, 1f, 1f, 1f),
                    T("_MainTex", "Albedo"),
                    P("_Cutoff", "Alpha Cutoff", ShaderPropertyType.Range, 0.5f, 0f, 1f),
                    P("_Glossiness", "Smoothness", ShaderPropertyType.Range, 0.5f, 0f, 1f),
                    P("_GlossMapScale", "Smoothness Scale", ShaderPropertyType.Range, 1f, 0f, 1f),
                    P("_SmoothnessTextureChannel", "Smoothness texture channel", ShaderPropertyType.Float, 0f, 0f, 0f, "Enum(Metallic Alpha,0,Albedo Alpha,1)"),
                    P("_Metallic", "Metallic", ShaderPropertyType.Range, 0f, 0f, 1f, "Gamma"),
                    T("_MetallicGlossMap", "Metallic"),
                    P("_SpecularHighlights", "Specular Highlights", ShaderPropertyType.Float, 1f, 0f, 0f, "ToggleOff"),
                    P("_GlossyReflections", "Glossy Reflections", ShaderPropertyType.Float, 1f, 0f, 0f, "ToggleOff"),
                    P("_BumpScale", "Scale", ShaderPropertyType.Float, 1f),
                    T("_BumpMap", "Normal Map", "Normal"),
                    P("_Parallax", "Height Scale", ShaderPropertyType.Range, 0.02f, 0.005f, 0.08f),
                    T("_ParallaxMap", "Height Map"),
                    P("_OcclusionStrength", "Strength", ShaderPropertyType.Range, 1f, 0f, 1f),
                    T("_OcclusionMap", "Occlusion"),
                    C("_EmissionColor", "Color", 0f, 0f, 0f, 1f),
                    T("_EmissionMap", "Emission"),
                    T("_DetailMask", "Detail Mask"),
                    T("_DetailAlbedoMap", "Detail Albedo x2"),
                    P("_DetailNormalMapScale", "Scale", ShaderPropertyType.Float, 1f),
                    T("_DetailNormalMap", "Normal Map", "Normal"),
                    P("_UVSec", "UV Set for secondary textures", ShaderPropertyType.Float, 0f, 0f, 0f, "Enum(UV0,0,UV1,1)"),
                    P("_Mode", "__mode", ShaderPropertyType.Float, 0f, 0f, 0f, "HideInInspector"),
                    P("_SrcBlend", "__src", ShaderPropertyType.Float, 1f, 0f, 0f, "HideInInspector"),
                    P("_DstBlend", "__dst", ShaderPropertyType.Float, 0f, 0f, 0f, "HideInInspector"),
                    P("_ZWrite", "__zw", ShaderPropertyType.Float, 1f, 0f, 0f, "HideInInspector"),
                };
            }
            return s_standard;
        }
    }
}

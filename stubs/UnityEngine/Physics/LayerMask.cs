// Stand-in for UnityEngine's LayerMask (the engine is not here).
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A bit mask of layers. The names table is the project's layer settings, read from
    /// Assets/ProjectSettings/TagManager.json beside the assemblies ({"layers": [32 names]}); without
    /// that file only the engine's built-in layer names are known.
    /// </summary>
    public partial struct LayerMask
    {
        [SerializeField] private int m_Mask;

        static readonly string[] s_LayerNames = LoadLayerNames();

        private static string[] LoadLayerNames()
        {
            string path = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Assets", "ProjectSettings", "TagManager.json");
            if (System.IO.File.Exists(path))
            {
                return Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(path))["layers"].ToObject<string[]>();
            }
            return new[]
            {
                "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
                "", "", "", "", "", "", "", "",
                "", "", "", "", "", "", "", "",
                "", "", "", "", "", "", "", ""
            };
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_LayerNames.Length)
            {
                return "";
            }
            return s_LayerNames[layer];
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < s_LayerNames.Length; i++)
            {
                if (s_LayerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        // One bit per named layer; unknown names add nothing.
        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(layer => layer >= 0).Aggregate(0, (bits, layer) => bits | (1 << layer));
        }
    }
}

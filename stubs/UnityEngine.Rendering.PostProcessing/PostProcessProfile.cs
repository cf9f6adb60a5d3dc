// Stand-in for the post-processing package's PostProcessProfile: keeps its list of effect settings (the package is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed partial class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            return (T)AddSettings(typeof(T));
        }

        // A profile holds at most one effect of each type; the new one keeps its fields' defaults.
        public PostProcessEffectSettings AddSettings(Type type)
        {
            if (HasSettings(type))
                throw new InvalidOperationException("The profile has a " + type.Name + " already; remove it before adding another.");
            settings.Add((PostProcessEffectSettings)CreateInstance(type));
            return settings[settings.Count - 1];
        }

        public void RemoveSettings<T>() where T : PostProcessEffectSettings
        {
            RemoveSettings(typeof(T));
        }

        public void RemoveSettings(Type type)
        {
            int index = settings.FindIndex(s => s != null && s.GetType() == type);
            if (index < 0)
                throw new InvalidOperationException("The profile has no " + type.Name + " to remove.");
            settings.RemoveAt(index);
        }

        public bool HasSettings<T>() where T : PostProcessEffectSettings
        {
            return HasSettings(typeof(T));
        }

        /// <summary>
        /// Null entries are skipped here and in the other lookups; the package's own lookups would
        /// throw on them.
        /// </summary>
        public bool HasSettings(Type type)
        {
            foreach (PostProcessEffectSettings s in settings)
                if (s != null && s.GetType() == type)
                    return true;
            return false;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings s in settings)
            {
                if (s != null && s.GetType() == typeof(T))
                {
                    outSetting = (T)s;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }
}

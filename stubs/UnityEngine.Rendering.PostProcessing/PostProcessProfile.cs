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

        public PostProcessEffectSettings AddSettings(Type type)
        {
            if (HasSettings(type))
                throw new InvalidOperationException("Effect already exists in the stack");
            PostProcessEffectSettings effect = (PostProcessEffectSettings)ScriptableObject.CreateInstance(type);
            effect.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
            effect.name = type.Name;
            effect.enabled.value = true;
            settings.Add(effect);
            return effect;
        }

        public void RemoveSettings<T>() where T : PostProcessEffectSettings
        {
            RemoveSettings(typeof(T));
        }

        public void RemoveSettings(Type type)
        {
            int index = settings.FindIndex(s => s != null && s.GetType() == type);
            if (index < 0)
                throw new InvalidOperationException("Effect doesn't exist in the profile");
            settings.RemoveAt(index);
        }

        public bool HasSettings<T>() where T : PostProcessEffectSettings
        {
            return HasSettings(typeof(T));
        }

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

// Stand-in for I2 Localization's LocalizationManager (the package is not here): the current language and the look-up
// of terms in the language sources that were added (by a LanguageSource in a scene, the game or a test).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static partial class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        // Raised after the texts were localized again, e.g. when the language changed.
        public static event OnLocalizeCallback OnLocalizeEvent;

        public static List<LanguageSourceData> Sources = new List<LanguageSourceData>();

        private static string mCurrentLanguage;
        private static string mLanguageCode;

        // The key under which the chosen language is kept.
        private const string LanguageSettingKey = "I2 Language";

        // The resource that holds the global language source.
        private const string GlobalSourceName = "I2Languages";
        private static LanguageSourceData mGlobalSource;

        // Adds the global source from Resources, if there is one; a source registered there anew replaces the old one.
        public static void InitializeIfNeeded()
        {
            var asset = Resources.Load<LanguageSourceAsset>(GlobalSourceName);
            LanguageSourceData source = asset != null ? asset.mSource : null;
            if (source == mGlobalSource)
                return;
            if (mGlobalSource != null)
                RemoveSource(mGlobalSource);
            mGlobalSource = source;
            if (source != null)
                AddSource(source);
        }

        public static void AddSource(LanguageSourceData Source)
        {
            if (Source == null || Sources.Contains(Source))
                return;
            Sources.Add(Source);
            // A language picked before any source knew it is checked again.
            if (mCurrentLanguage != null && !HasLanguage(mCurrentLanguage))
                mCurrentLanguage = null;
        }

        public static void RemoveSource(LanguageSourceData Source)
        {
            Sources.Remove(Source);
            // The language in use is picked again when no source has it any more.
            if (mCurrentLanguage != null && !HasLanguage(mCurrentLanguage))
            {
                mCurrentLanguage = null;
                mLanguageCode = null;
            }
        }

        // The language in use. At first the one kept from the last run, else the system's, else the first one a source has.
        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                if (mCurrentLanguage == null)
                    SelectStartupLanguage();
                return mCurrentLanguage ?? string.Empty;
            }
            set
            {
                string language = GetSupportedLanguage(value);
                if (string.IsNullOrEmpty(language) || language == mCurrentLanguage)
                    return;
                SetLanguageAndCode(language, GetLanguageCode(language), true, false);
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                InitializeIfNeeded();
                if (mCurrentLanguage == null)
                    SelectStartupLanguage();
                return mLanguageCode ?? string.Empty;
            }
            set
            {
                string language = GetLanguageFromCode(value);
                if (string.IsNullOrEmpty(language))
                    return;
                if (language != mCurrentLanguage)
                    SetLanguageAndCode(language, value, true, false);
            }
        }

        public static void SetLanguageAndCode(string LanguageName, string LanguageCode, bool RememberLanguage = true, bool Force = false)
        {
            if (mCurrentLanguage == LanguageName && mLanguageCode == LanguageCode && !Force)
                return;
            mCurrentLanguage = LanguageName;
            mLanguageCode = LanguageCode;
            if (RememberLanguage)
                PersistentStorage.SetSetting_String(LanguageSettingKey, LanguageName);
            LocalizeAll(true);
        }

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            foreach (LanguageSourceData source in Sources)
            {
                if (source.GetLanguageIndex(Language, false, SkipDisabled) >= 0)
                    return true;
            }
            if (AllowDiscartingRegion)
            {
                foreach (LanguageSourceData source in Sources)
                {
                    if (source.GetLanguageIndex(Language, true, SkipDisabled) >= 0)
                        return true;
                }
            }
            return false;
        }

        // The name under which the sources know the language (region dropped if need be), or empty.
        public static string GetSupportedLanguage(string Language, bool ignoreDisabled = false)
        {
            InitializeIfNeeded();
            foreach (LanguageSourceData source in Sources)
            {
                int index = source.GetLanguageIndex(Language, false, ignoreDisabled);
                if (index >= 0)
                    return source.mLanguages[index].Name;
            }
            foreach (LanguageSourceData source in Sources)
            {
                int index = source.GetLanguageIndex(Language, true, ignoreDisabled);
                if (index >= 0)
                    return source.mLanguages[index].Name;
            }
            return string.Empty;
        }

        public static string GetLanguageCode(string Language)
        {
            foreach (LanguageSourceData source in Sources)
            {
                int index = source.GetLanguageIndex(Language);
                if (index >= 0)
                    return source.mLanguages[index].Code;
            }
            return string.Empty;
        }

        public static string GetLanguageFromCode(string Code, bool exactMatch = true)
        {
            foreach (LanguageSourceData source in Sources)
            {
                int index = source.GetLanguageIndexFromCode(Code, exactMatch);
                if (index >= 0)
                    return source.mLanguages[index].Name;
            }
            return null;
        }

        // Every language of the sources, each once, in the order the sources list them.
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            var languages = new List<string>();
            foreach (LanguageSourceData source in Sources)
            {
                foreach (string language in source.GetLanguages(SkipDisabled))
                {
                    if (!languages.Contains(language))
                        languages.Add(language);
                }
            }
            return languages;
        }

        // The translation of the term in the current (or given) language, or null when no source has one.
        // Parameters ({[NAME]}) are left in the text and no right-to-left reshaping is done.
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            string translation;
            TryGetTranslation(Term, out translation, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage, allowLocalizedParameters);
            return translation;
        }

        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            Translation = null;
            if (string.IsNullOrEmpty(Term))
                return false;
            InitializeIfNeeded();
            string language = overrideLanguage ?? CurrentLanguage;
            foreach (LanguageSourceData source in Sources)
            {
                if (source.TryGetTranslation(Term, out Translation, language))
                    return true;
            }
            Translation = null;
            return false;
        }

        // Localizes every active Localize component again, then raises OnLocalizeEvent.
        public static void LocalizeAll(bool Force = false)
        {
            foreach (Localize localize in Localize.ActiveComponents())
                localize.OnLocalize(Force);
            OnLocalizeEvent?.Invoke();
        }

        private static void SelectStartupLanguage()
        {
            string saved = PersistentStorage.GetSetting_String(LanguageSettingKey, string.Empty);
            string language = string.IsNullOrEmpty(saved) ? string.Empty : GetSupportedLanguage(saved, true);
            if (string.IsNullOrEmpty(language))
                language = GetSupportedLanguage(Application.systemLanguage.ToString(), true);
            if (string.IsNullOrEmpty(language))
            {
                List<string> all = GetAllLanguages(true);
                if (all.Count > 0)
                    language = all[0];
            }
            if (string.IsNullOrEmpty(language))
                return;
            mCurrentLanguage = language;
            mLanguageCode = GetLanguageCode(language);
        }
    }
}

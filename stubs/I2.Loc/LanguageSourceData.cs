// Stand-in for I2 Localization's LanguageSourceData (the package is not here): the languages and terms of one source,
// looked up by term name.
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    [Serializable]
    public partial class LanguageSourceData
    {
        public List<TermData> mTerms = new List<TermData>();
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public bool CaseInsensitiveTerms = false;

        [NonSerialized] private Dictionary<string, TermData> mDictionary;

        // Rebuilds the term look-up after mTerms was changed directly.
        public void UpdateDictionary(bool force = false)
        {
            if (!force && mDictionary != null && mDictionary.Count == mTerms.Count)
                return;
            var comparer = CaseInsensitiveTerms ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;
            mDictionary = new Dictionary<string, TermData>(comparer);
            foreach (TermData term in mTerms)
            {
                if (term == null || string.IsNullOrEmpty(term.Term))
                    continue;
                mDictionary[term.Term] = term;
                // Keep the translations in step with the languages.
                if (term.Languages.Length < mLanguages.Count)
                {
                    Array.Resize(ref term.Languages, mLanguages.Count);
                    Array.Resize(ref term.Flags, mLanguages.Count);
                }
            }
        }

        public void AddLanguage(string LanguageName, string LanguageCode)
        {
            if (GetLanguageIndex(LanguageName, false) >= 0)
                return;
            mLanguages.Add(new LanguageData { Name = LanguageName, Code = LanguageCode });
            foreach (TermData term in mTerms)
            {
                Array.Resize(ref term.Languages, mLanguages.Count);
                Array.Resize(ref term.Flags, mLanguages.Count);
            }
        }

        // The index of the language with this name (or, if AllowDiscartingRegion, its base name before " ("), or -1.
        public int GetLanguageIndex(string language, bool AllowDiscartingRegion = true, bool SkipDisabled = true)
        {
            if (string.IsNullOrEmpty(language))
                return -1;
            for (int i = 0; i < mLanguages.Count; i++)
            {
                if ((!SkipDisabled || mLanguages[i].IsEnabled()) && string.Compare(mLanguages[i].Name, language, StringComparison.OrdinalIgnoreCase) == 0)
                    return i;
            }
            if (AllowDiscartingRegion)
            {
                string baseName = BaseName(language);
                for (int i = 0; i < mLanguages.Count; i++)
                {
                    if ((!SkipDisabled || mLanguages[i].IsEnabled()) && string.Compare(BaseName(mLanguages[i].Name), baseName, StringComparison.OrdinalIgnoreCase) == 0)
                        return i;
                }
            }
            return -1;
        }

        public int GetLanguageIndexFromCode(string Code, bool exactMatch = true, bool ignoreDisabled = false)
        {
            if (string.IsNullOrEmpty(Code))
                return -1;
            for (int i = 0; i < mLanguages.Count; i++)
            {
                if ((!ignoreDisabled || mLanguages[i].IsEnabled()) && string.Compare(mLanguages[i].Code, Code, StringComparison.OrdinalIgnoreCase) == 0)
                    return i;
            }
            if (!exactMatch)
            {
                string prefix = Code.Split('-')[0];
                for (int i = 0; i < mLanguages.Count; i++)
                {
                    string code = mLanguages[i].Code ?? string.Empty;
                    if ((!ignoreDisabled || mLanguages[i].IsEnabled()) && string.Compare(code.Split('-')[0], prefix, StringComparison.OrdinalIgnoreCase) == 0)
                        return i;
                }
            }
            return -1;
        }

        public List<string> GetLanguages(bool skipDisabled = true)
        {
            var list = new List<string>();
            foreach (LanguageData language in mLanguages)
            {
                if (!skipDisabled || language.IsEnabled())
                    list.Add(language.Name);
            }
            return list;
        }

        public TermData GetTermData(string term, bool allowCategoryMistmatch = false)
        {
            if (string.IsNullOrEmpty(term))
                return null;
            UpdateDictionary();
            TermData data;
            if (mDictionary.TryGetValue(term, out data))
                return data;
            if (allowCategoryMistmatch)
            {
                // Compare the last part of the terms, without their category ("Category/Term").
                string key = term.Substring(term.LastIndexOf('/') + 1);
                foreach (TermData t in mTerms)
                {
                    if (t != null && t.Term != null && t.Term.Substring(t.Term.LastIndexOf('/') + 1) == key)
                        return t;
                }
            }
            return null;
        }

        public bool ContainsTerm(string term)
        {
            return GetTermData(term) != null;
        }

        // Adds the term (empty in every language) unless it is there, and returns it.
        public TermData AddTerm(string term)
        {
            TermData data = GetTermData(term);
            if (data != null)
                return data;
            data = new TermData
            {
                Term = term,
                Languages = new string[mLanguages.Count],
                Flags = new byte[mLanguages.Count],
            };
            mTerms.Add(data);
            UpdateDictionary(true);
            return data;
        }

        // The term's translation in the language (by name); "---" stands for an intended empty text.
        public bool TryGetTranslation(string term, out string Translation, string overrideLanguage = null)
        {
            Translation = null;
            string language = overrideLanguage ?? LocalizationManager.CurrentLanguage;
            int index = GetLanguageIndex(language, true, false);
            if (index < 0)
                return false;
            TermData data = GetTermData(term);
            if (data == null)
                return false;
            string translation = data.GetTranslation(index);
            if (translation == "---")
            {
                Translation = string.Empty;
                return true;
            }
            if (!string.IsNullOrEmpty(translation))
            {
                Translation = translation;
                return true;
            }
            // No text for that language: fall back on the first language that has one.
            for (int i = 0; i < data.Languages.Length && i < mLanguages.Count; i++)
            {
                if (i != index && mLanguages[i].IsEnabled() && !string.IsNullOrEmpty(data.Languages[i]))
                {
                    Translation = data.Languages[i] == "---" ? string.Empty : data.Languages[i];
                    return true;
                }
            }
            return false;
        }

        private static string BaseName(string language)
        {
            if (language == null)
                return string.Empty;
            int i = language.IndexOf(" (", StringComparison.Ordinal);
            return (i > 0 ? language.Substring(0, i) : language).Trim();
        }
    }
}

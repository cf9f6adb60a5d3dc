// Stand-in for I2 Localization's TermData (the package is not here): a term with one translation per language of its source.
namespace I2.Loc
{
    [System.Serializable]
    public partial class TermData
    {
        public string Term = string.Empty;
        public eTermType TermType = eTermType.Text;
        public string Description;
        public string[] Languages = new string[0];
        // Bits of TranslationFlag per language: 1 normal, 2 auto-translated.
        public byte[] Flags = new byte[0];

        // The translation for the language at this index of the source, or null.
        public string GetTranslation(int idx)
        {
            if (idx < 0 || idx >= Languages.Length)
                return null;
            return Languages[idx];
        }

        public void SetTranslation(int idx, string translation)
        {
            if (idx < 0)
                return;
            if (idx >= Languages.Length)
            {
                System.Array.Resize(ref Languages, idx + 1);
                System.Array.Resize(ref Flags, idx + 1);
            }
            Languages[idx] = translation;
        }
    }
}

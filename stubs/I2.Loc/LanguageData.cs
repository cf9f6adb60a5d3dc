// Stand-in for I2 Localization's LanguageData (the package is not here): one language of a source, by name and code.
namespace I2.Loc
{
    [System.Serializable]
    public partial class LanguageData
    {
        public string Name;
        public string Code;
        // Bits of eLanguageDataFlags: 1 disabled, 2 keep loaded, 4 not loaded.
        public byte Flags;

        public bool IsEnabled()
        {
            return (Flags & 1) == 0;
        }

        public void SetEnabled(bool bEnabled)
        {
            if (bEnabled)
                Flags = (byte)(Flags & ~1);
            else
                Flags = (byte)(Flags | 1);
        }
    }
}

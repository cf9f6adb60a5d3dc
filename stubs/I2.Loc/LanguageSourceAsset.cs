// Stand-in for I2 Localization's LanguageSourceAsset (the package is not here): a language source kept as an asset.
// The one at Resources "I2Languages" is the global source, added on first use of LocalizationManager.
using UnityEngine;

namespace I2.Loc
{
    public partial class LanguageSourceAsset : ScriptableObject
    {
        public LanguageSourceData mSource = new LanguageSourceData();

        public LanguageSourceData SourceData
        {
            get { return mSource; }
            set { mSource = value; }
        }
    }
}

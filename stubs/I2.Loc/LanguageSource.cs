// Stand-in for I2 Localization's LanguageSource component (the package is not here): holds a LanguageSourceData and
// adds it to LocalizationManager.Sources while it exists.
using UnityEngine;

namespace I2.Loc
{
    public partial class LanguageSource : MonoBehaviour
    {
        public LanguageSourceData mSource = new LanguageSourceData();

        public LanguageSourceData SourceData
        {
            get { return mSource; }
            set { mSource = value; }
        }

        private void Awake()
        {
            if (mSource != null)
                LocalizationManager.AddSource(mSource);
        }

        private void OnDestroy()
        {
            if (mSource != null)
                LocalizationManager.RemoveSource(mSource);
        }
    }
}

// Stand-in for I2 Localization's Localize component (the package is not here): puts the translation of its term on
// the text of its object (TextMeshPro or UI Text) when enabled and whenever the language changes. A term without a
// translation leaves the text as it is.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public partial class Localize : MonoBehaviour
    {
        private static readonly List<Localize> s_active = new List<Localize>();

        public string mTerm = string.Empty;
        public string mTermSecondary = string.Empty;

        [System.NonSerialized] public string FinalTerm;
        [System.NonSerialized] public string FinalSecondaryTerm;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public string SecondaryTerm
        {
            get { return mTermSecondary; }
            set { mTermSecondary = value; }
        }

        internal static Localize[] ActiveComponents()
        {
            s_active.RemoveAll(l => l == null);
            return s_active.ToArray();
        }

        private void OnEnable()
        {
            if (!s_active.Contains(this))
                s_active.Add(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            s_active.Remove(this);
        }

        private void OnDestroy()
        {
            s_active.Remove(this);
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary))
                FinalTerm = mTerm = primary;
            OnLocalize(true);
        }

        public void SetTerm(string primary, string secondary)
        {
            if (!string.IsNullOrEmpty(primary))
                FinalTerm = mTerm = primary;
            FinalSecondaryTerm = mTermSecondary = secondary;
            OnLocalize(true);
        }

        public void OnLocalize(bool Force = false)
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return;
            FinalTerm = mTerm;
            FinalSecondaryTerm = mTermSecondary;
            if (string.IsNullOrEmpty(mTerm))
                return;
            string translation;
            if (!LocalizationManager.TryGetTranslation(mTerm, out translation))
                return;

            // The secondary term is kept but never applied in this stub; I2 Localization uses it
            // to set the font of the text.
            var tmp = GetComponent<TMP_Text>();
            if (tmp != null)
            {
                tmp.text = translation;
                return;
            }
            var text = GetComponent<UnityEngine.UI.Text>();
            if (text != null)
                text.text = translation;
        }
    }
}

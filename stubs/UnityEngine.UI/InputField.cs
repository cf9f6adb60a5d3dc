// Stand-in for UnityEngine.UI's InputField (the engine is not here). No keyboard types into it;
// text set by the game is kept and reported through onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class InputField : Selectable
    {
        [Serializable]
        public partial class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        // Nobody edits the field here, so it never has the keyboard focus.
        public bool isFocused
        {
            get { return false; }
        }

        private void SetText(string value, bool sendCallback)
        {
            string newText = value ?? "";
            if (m_Text == newText)
                return;
            m_Text = newText;
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Text);
        }
    }
}

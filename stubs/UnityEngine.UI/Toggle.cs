// Stand-in for UnityEngine.UI's Toggle (the engine is not here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Toggle : Selectable
    {
        [Serializable]
        public partial class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // Setting a new value calls onValueChanged.
        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        /// <summary>
        /// No ToggleGroup is consulted here, unlike the engine's Toggle.
        /// </summary>
        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            if (sendCallback)
                m_OnValueChanged.Invoke(m_IsOn);
        }
    }
}

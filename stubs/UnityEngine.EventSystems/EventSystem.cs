// Stand-in for UnityEngine.EventSystems' EventSystem (the engine is not here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    // Keeps the selected GameObject and tells it when it is selected or deselected. No input
    // module reads devices, so nothing else is sent.
    public partial class EventSystem : UIBehaviour
    {
        // The enabled event systems, the current one first.
        private static readonly List<EventSystem> s_enabled = new List<EventSystem>();

        private GameObject m_selected;
        // True while the deselect and select handlers run.
        private bool m_notifying;

        [SerializeField] private bool m_sendNavigationEvents = true;

        // The first enabled event system.
        public static EventSystem current
        {
            get { return s_enabled.Count > 0 ? s_enabled[0] : null; }
            set
            {
                if (s_enabled.Remove(value))
                    s_enabled.Insert(0, value);
            }
        }

        // The enabled event system at this place in the list, or null.
        public static EventSystem GetSystem(int index)
        {
            return index >= 0 && index < s_enabled.Count ? s_enabled[index] : null;
        }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // The old selection hears OnDeselect while it is still current, the new one OnSelect once it
        // is. A handler that selects something else meanwhile is refused, so the two calls cannot nest.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_notifying)
            {
                Debug.LogError("Selecting " + selected + " from inside a select or deselect handler is not done.");
                return;
            }
            if (selected == m_selected)
                return;

            m_notifying = true;
            ExecuteEvents.Execute(m_selected, pointer, ExecuteEvents.deselectHandler);
            m_selected = selected;
            ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            m_notifying = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_enabled.Add(this);
        }

        protected override void OnDisable()
        {
            s_enabled.Remove(this);
            base.OnDisable();
        }
    }
}

// Stand-in for UnityEngine.EventSystems' ExecuteEvents (the engine is not here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    // Sends an event to the handlers on one GameObject: every component that implements the
    // handler interface, skipping disabled Behaviours, as the engine does.
    public static partial class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISelectHandler> selectHandler
        {
            get { return (handler, eventData) => handler.OnSelect(eventData); }
        }

        public static EventFunction<IDeselectHandler> deselectHandler
        {
            get { return (handler, eventData) => handler.OnDeselect(eventData); }
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
                return false;

            var handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                if (!(component is T handler))
                    continue;
                var behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                    continue;
                handlers.Add(handler);
            }

            foreach (T handler in handlers)
                functor(handler, eventData);
            return handlers.Count > 0;
        }
    }
}

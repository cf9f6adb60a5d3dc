/*
 * Runs the trigger's actions on each OnEnable call, with the owner as both source and receiver of
 * the event.
 */
using System;

namespace ModSystem.Logic {
    [Serializable]
    public class OnEnableTrigger : ModLogicTrigger {
        public OnEnableTrigger() : base(ModTriggerType.Enable) { }
        
        public override void OnEnable() {
            Execute(new ModEvent {
                Source = m_owner,
                Receiver = m_owner,
            });
        }
    }
}

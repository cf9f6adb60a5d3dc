/*
 * Runs the trigger's actions once per OnStart call, with the owner as both source and receiver of
 * the event.
 */
using System;

namespace ModSystem.Logic {
    [Serializable]
    public class StartTrigger : ModLogicTrigger {
        public StartTrigger() : base(ModTriggerType.Start) { }
        
        public override void OnStart() {
            Execute(new ModEvent {
                Source = m_owner,
                Receiver = m_owner,
            });
        }
    }
}

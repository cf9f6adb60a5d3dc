/*
 * Runs the trigger's actions on every OnUpdate call and builds a new event each time.
 */
using System;

namespace ModSystem.Logic {
    [Serializable]
    public class UpdateTrigger : ModLogicTrigger {
        public UpdateTrigger() : base(ModTriggerType.Update) { }
        public override void OnUpdate() {
            Execute(new ModEvent {
                Source = m_owner,
                Receiver = m_owner,
            });
        }
    }
}

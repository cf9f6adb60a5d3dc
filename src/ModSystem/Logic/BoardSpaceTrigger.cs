/*
 * Runs the trigger's actions when a Hit event arrives whose hit-type bits overlap m_hitType. The
 * filter is the same as HitTrigger's, but this class reports the BoardSpace trigger type.
 */
using System;

using UnityEngine;

namespace ModSystem.Logic {
    [Serializable]
    public class BoardSpaceTrigger : ModLogicTrigger {
        [SerializeField]
        protected HitType m_hitType;

        public HitType HitType {
            get => m_hitType;
            set => m_hitType = value;
        }

        public BoardSpaceTrigger() : base(ModTriggerType.BoardSpace) { }

        public override void OnEvent(ModEvent modEvent) {
            // One shared bit is enough, so a mask of two flags fires on either one, and a zero
            // mask never fires. The cast assumes that any event whose EventType is Hit is a
            // HitEvent; any other class throws InvalidCastException.
            if (modEvent != null
                && modEvent.EventType == ModEventType.Hit
                && (((HitEvent) modEvent).HitType & m_hitType) != 0
            ) {
                Execute(modEvent);
            }
        }

        /// <summary>
        /// The copy keeps m_hitType, so it starts with the same hit type.
        /// </summary>
        public override ModLogicTrigger GetShallowCopy() {
            BoardSpaceTrigger trigger = new BoardSpaceTrigger {
                Actions = m_actions,
                HitType = m_hitType
            };

            return trigger;
        }

        public override void DrawInspector() {
            base.DrawInspector();
        }
    }
}

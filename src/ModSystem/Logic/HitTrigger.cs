/*
 * Runs the trigger's actions for Hit events whose hit-type bits overlap a mask, which the
 * inspector edits as a set of flags.
 */
using System;

using UnityEngine;

namespace ModSystem.Logic {
    [Serializable]
    public class HitTrigger : ModLogicTrigger {
        [SerializeField]
        protected HitType m_hitType;

        public HitType HitType {
            get => m_hitType;
            set => m_hitType = value;
        }

        public HitTrigger() : base(ModTriggerType.Hit) { }

        public override void OnEvent(ModEvent modEvent) {
            // Any single shared bit matches and a mask of zero never matches. The cast relies on
            // every Hit-typed event being a HitEvent instance.
            if (modEvent != null
                && modEvent.EventType == ModEventType.Hit
                && (((HitEvent) modEvent).HitType & m_hitType) != 0
            ) {
                Execute(modEvent);
            }
        }

        /// <summary>
        /// The copy keeps the mask and holds a reference to the same actions array rather than a
        /// new one.
        /// </summary>
        public override ModLogicTrigger GetShallowCopy() {
            HitTrigger trigger = new HitTrigger {
                HitType = m_hitType,
                Actions = m_actions
            };

            return trigger;
        }

        public override void DrawInspector() {
            base.DrawInspector();
            // The mask goes to the editor control as an int and comes back cast to HitType, so any
            // bit combination is kept.
            m_hitType = (HitType) ModEditorGui.InputFlags("Hit Type", typeof(HitType), (int) m_hitType);
        }
    }
}

/*
 * Runs the trigger's actions for WeaponHit events whose hit-type bits share at least one bit with
 * the configured mask. The inspector edits that mask as flags.
 */
using System;

using UnityEngine;

namespace ModSystem.Logic {
    [Serializable]
    public class WeaponHitTrigger : ModLogicTrigger {
        [SerializeField]
        protected WeaponHitEventType m_hitType;

        public WeaponHitEventType HitType {
            get => m_hitType;
            set => m_hitType = value;
        }

        public WeaponHitTrigger() : base(ModTriggerType.WeaponHit) { }

        public override void OnEvent(ModEvent modEvent) {
            // A zero mask never matches. The cast assumes that any event whose EventType is
            // WeaponHit is a WeaponHitEvent.
            if (modEvent != null
                && modEvent.EventType == ModEventType.WeaponHit
                && (((WeaponHitEvent) modEvent).HitType & m_hitType) != 0
            ) {
                Execute(modEvent);
            }
        }

        /// <summary>
        /// The copy keeps the mask and refers to the same actions array.
        /// </summary>
        public override ModLogicTrigger GetShallowCopy() {
            WeaponHitTrigger trigger = new WeaponHitTrigger {
                HitType = m_hitType,
                Actions = m_actions
            };

            return trigger;
        }

        public override void DrawInspector() {
            base.DrawInspector();
            // The mask goes to the editor as an int and comes back cast, so any combination of
            // bits is kept.
            m_hitType = (WeaponHitEventType) ModEditorGui.InputFlags("Weapon Type", typeof(WeaponHitEventType), (int) m_hitType);
        }
    }
}

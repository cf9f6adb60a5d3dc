/*
 * Adds frame time in OnUpdate and runs the trigger's actions whenever the counter reaches the
 * current interval. After each firing it draws a new interval from m_interval, so intervals can
 * differ from one firing to the next.
 */
using System;

using UnityEngine;

namespace ModSystem.Logic {
    [Serializable]
    public class TimerTrigger : ModLogicTrigger {
        public ModComplexFloat Interval {
            get => m_interval;
            set => m_interval = value;
        }

        [SerializeField] private ModComplexFloat m_interval = new ModComplexFloat();
        private float m_counter;
        /// <summary>
        /// This is one second until OnStart draws the first interval.
        /// </summary>
        private float m_nextInterval = 1f;

        public TimerTrigger() : base(ModTriggerType.Timer) { }

        public override void OnStart() {
            m_nextInterval = m_interval.GetValue(null);
        }

        public override void OnUpdate() {

            m_counter += Time.deltaTime;

            if (m_counter >= m_nextInterval) {
                // Subtracting carries any overshoot forward: with an interval of 1 and a counter
                // of 1.3, the next period starts at 0.3. At most one firing happens per frame,
                // even after a long frame.
                m_counter -= m_nextInterval;
                m_nextInterval = m_interval.GetValue(null);
                
                Execute(new ModEvent {
                    Source = m_owner,
                    Receiver = m_owner,
                });
            }
        }

        public override ModLogicTrigger GetShallowCopy() {
            TimerTrigger trigger = new TimerTrigger {
                m_interval = m_interval,
                Actions = m_actions
            };

            return trigger;
        }

        public override void DrawInspector() {
            base.DrawInspector();
            ModEditorGui.InputComplexFloat("Interval", ref m_interval);
            // A min entered below 0.1 in the inspector is raised to 0.1 on every draw.
            m_interval.min = Mathf.Max(0.1f, m_interval.min);
        }
    }
}

// Stand-in for Rewired's Player (the package is not here). Nothing is pressed and every axis is at rest, unless a test
// sets a value with SetButton or SetAxis.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public partial class Player
    {
        private readonly Dictionary<int, ButtonState> m_buttons = new Dictionary<int, ButtonState>();
        private readonly Dictionary<int, float> m_axes = new Dictionary<int, float>();
        private readonly ControllerHelper m_controllers;

        private struct ButtonState
        {
            public bool pressed;
            public int changedFrame;
        }

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            m_controllers = new ControllerHelper(this);
        }

        public int id { get; private set; }

        public string name { get; private set; }

        public ControllerHelper controllers
        {
            get { return m_controllers; }
        }

        // ---- set by tests ----

        // Holds (or releases) the action's button. It counts as pressed down (or let up) on the frame that follows.
        public void SetButton(int actionId, bool pressed)
        {
            ButtonState state;
            m_buttons.TryGetValue(actionId, out state);
            if (state.pressed != pressed)
            {
                state.pressed = pressed;
                state.changedFrame = Time.frameCount + 1;
            }
            m_buttons[actionId] = state;
        }

        public void SetAxis(int actionId, float value)
        {
            m_axes[actionId] = value;
        }

        // ---- read by the game ----

        public bool GetButton(int actionId)
        {
            ButtonState state;
            return m_buttons.TryGetValue(actionId, out state) && state.pressed;
        }

        /// <summary>
        /// Action names are not looked up in this stub, so a named button is never pressed and a
        /// named axis is always 0; Rewired reads the action with that name.
        /// </summary>
        public bool GetButton(string actionName)
        {
            return false;
        }

        public bool GetButtonDown(int actionId)
        {
            ButtonState state;
            return m_buttons.TryGetValue(actionId, out state) && state.pressed && Time.frameCount <= state.changedFrame;
        }

        public bool GetButtonDown(string actionName)
        {
            return false;
        }

        public bool GetButtonUp(int actionId)
        {
            ButtonState state;
            return m_buttons.TryGetValue(actionId, out state) && !state.pressed && Time.frameCount <= state.changedFrame;
        }

        public bool GetButtonUp(string actionName)
        {
            return false;
        }

        public float GetAxis(int actionId)
        {
            float value;
            return m_axes.TryGetValue(actionId, out value) ? value : 0f;
        }

        public float GetAxis(string actionName)
        {
            return 0f;
        }

        public float GetAxisRaw(int actionId)
        {
            return GetAxis(actionId);
        }

        public float GetAxisRaw(string actionName)
        {
            return 0f;
        }
    }
}

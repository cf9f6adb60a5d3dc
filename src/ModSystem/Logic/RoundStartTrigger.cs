/*
 * Subscribes to the minigame's new-round event while enabled and runs the trigger's actions at the
 * start of each round.
 */
using System;

using UnityEngine;

namespace ModSystem.Logic {
	[Serializable]
	public class RoundStartTrigger : ModLogicTrigger {
		public RoundStartTrigger() : base(ModTriggerType.RoundStart) { }
		
		public override void OnEnable() {
			if (GameManager.Minigame != null) {
				GameManager.Minigame.OnNewRoundStart += RunTrigger;
			}
		}
		
		/// <summary>
		/// Removing the same method undoes the subscription. With no minigame present at enable
		/// time, the trigger never fired.
		/// </summary>
		public override void OnDisable() {
			if (GameManager.Minigame != null) {
				GameManager.Minigame.OnNewRoundStart -= RunTrigger;
			}
		}

		private void RunTrigger() {
			Debug.Log($"<color=orange>Running Round Start Logic Trigger</color>");
			Execute(new ModEvent {
				Source = m_owner,
				Receiver = m_owner,
			});
		}
	}
}

/*
 * Subscribes to the minigame's round-end event while enabled and runs the trigger's actions each
 * time a round ends.
 */
using System;

using UnityEngine;

namespace ModSystem.Logic {
	[Serializable]
	public class RoundEndTrigger : ModLogicTrigger {
		public RoundEndTrigger() : base(ModTriggerType.RoundEnd) { }
		
		public override void OnEnable() {
			if (GameManager.Minigame != null) {
				GameManager.Minigame.OnRoundEnd += RunTrigger;
			}
		}
		
		/// <summary>
		/// Removing the same method undoes the OnEnable subscription. If no minigame existed at
		/// enable time, nothing was added.
		/// </summary>
		public override void OnDisable() {
			if (GameManager.Minigame != null) {
				GameManager.Minigame.OnRoundEnd -= RunTrigger;
			}
		}

		private void RunTrigger() {
			Debug.Log($"<color=orange>Running Round End Logic Trigger</color>");
			Execute(new ModEvent {
				Source = m_owner,
				Receiver = m_owner,
			});
		}
	}
}

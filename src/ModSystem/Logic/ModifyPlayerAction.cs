/*
 * Changes one setting on a player target: its movement speed multiplier or a custom gravity
 * vector, chosen by m_playerActionType. A non-player target only logs an error. The inspector
 * shows just the input for the chosen type and clamps it.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModActionMeta("Modify Player", IconType.UserGear, IconColor.White, "Modify a player's settings.", ActionCategory.MinigameLogic, PummelModTypeFlags.Minigame)]
[ModWikiPageURL("https://modwiki.example/wiki/Modify_Player_Action")]
public class ModifyPlayerAction : TargetAction
{
	[SerializeField]
	private ModifyPlayerActionType m_playerActionType;

	[SerializeField]
	private float m_movementSpeed = 1f;

	[SerializeField]
	private Vector3 m_gravity = new Vector3(0f, -9.81f, 0f);

	public ModifyPlayerAction()
		: base(ModActionType.ModifyPlayer)
	{
	}

	protected override void ExecuteOnTarget(Component component)
	{
		if (component is SimpleModPlayer)
		{
			SimpleModPlayer simpleModPlayer = component as SimpleModPlayer;
			// Only the value for the chosen type is applied; any other enum value does nothing.
			switch (m_playerActionType)
			{
			case ModifyPlayerActionType.MovementSpeedMultiplier:
				simpleModPlayer.SetMovementSpeedMultiplier(m_movementSpeed);
				break;
			case ModifyPlayerActionType.Gravity:
				simpleModPlayer.SetCustomGravity(m_gravity);
				break;
			}
		}
		else
		{
			Debug.LogError("Target of ModifyPlayer action is not a player");
		}
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		m_playerActionType = (ModifyPlayerActionType)ModEditorGui.InputEnum("Type", typeof(ModifyPlayerActionType), (int)m_playerActionType);
		if (m_playerActionType == ModifyPlayerActionType.MovementSpeedMultiplier)
		{
			// The multiplier is kept within 0..100, so 250 becomes 100.
			m_movementSpeed = Mathf.Clamp(ModEditorGui.InputFloat("Multiplier", m_movementSpeed), 0f, 100f);
		}
		else if (m_playerActionType == ModifyPlayerActionType.Gravity)
		{
			ModEditorGui.InputVec3("Gravity", ref m_gravity);
			// Each component is clamped on its own to ±1000, so (0, -2000, 5) becomes (0, -1000,
			// 5).
			m_gravity = new Vector3(Mathf.Clamp(m_gravity.x, -1000f, 1000f), Mathf.Clamp(m_gravity.y, -1000f, 1000f), Mathf.Clamp(m_gravity.z, -1000f, 1000f));
		}
	}

	protected override bool[] GetHideFlags()
	{
		// The first two entries are false and only the third is true.
		return new bool[3] { false, false, true };
	}
}

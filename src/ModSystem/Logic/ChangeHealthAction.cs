/*
 * Applies the configured operation and value to the health of each targeted minigame player; the
 * base class resolves targets, and the inspector edits the two fields.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModWikiPageURL("https://workshop.example/wiki/Change_Health_Action")]
[ModActionMeta("Change Health", IconType.Heart, IconColor.TransformRed, "Modify a player's health.", ActionCategory.MinigameLogic, PummelModTypeFlags.Minigame)]
public class ChangeHealthAction : TargetAction
{
	[SerializeField]
	private ModActionOperation m_operation;

	[SerializeField]
	private int m_value;

	public ChangeHealthAction()
		: base(ModActionType.ChangeHealth)
	{
	}

	/// <summary>
	/// Targets that are not SimpleModPlayer components are skipped.
	/// </summary>
	protected override void ExecuteOnTarget(Component component)
	{
		if (component is SimpleModPlayer simpleModPlayer)
		{
			simpleModPlayer.ChangeHealth(m_value, m_operation);
		}
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		m_operation = (ModActionOperation)ModEditorGui.InputEnum("Operation", typeof(ModActionOperation), (int)m_operation);
		// The value is not range-limited here; it goes unchanged to ChangeHealth along with the
		// operation.
		ModEditorGui.InputInt("Value", ref m_value, 0, 0);
	}

	protected override bool[] GetHideFlags()
	{
		return new bool[3] { false, false, true };
	}
}

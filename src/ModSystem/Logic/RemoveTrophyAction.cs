/*
 * Takes m_trophiesToRemove trophies from each affected board player and plays a toll sound. By
 * default the action targets the source.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModActionMeta("Remove Trophy", IconType.Trophy, IconColor.QuaternionRed, "Remove a trophy from a player.", ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly)]
[ModWikiPageURL("https://modwiki.example/wiki/Remove_Trophy_Action")]
public class RemoveTrophyAction : BoardPlayerTargetAction
{
	[SerializeField]
	private int m_trophiesToRemove = 1;

	public RemoveTrophyAction()
		: base(ModActionType.RemoveTrophy)
	{
		// Sets the default target to Source.
		base.TargetFlags = ModActionTargets.Source;
	}

	protected override void PerformEventActionOnPlayer(BoardPlayer player)
	{
		player.RemoveTrophy(m_trophiesToRemove);
		AudioSystem.PlayOneShot("BellsDoomSingleToll_Pond5", 0.4f);
	}

	/// <summary>
	/// Always returns the same pair, 0 and 2; the random source is not used.
	/// </summary>
	public override ModActionExecutionTime GetExecutionTime(System.Random random)
	{
		return new ModActionExecutionTime(0f, 2f);
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		// The slider keeps the count within 1..20.
		m_trophiesToRemove = ModEditorGui.InputSliderInt("Trophies to Remove", m_trophiesToRemove, 1, 20);
	}
}

/*
 * Teleports each affected board player to one of the configured board spaces, picked at random.
 * Execute stores the event's random source before handing off to the base class. The base class
 * then calls PerformEventActionOnPlayer, so every pick draws from that stored source.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModActionMeta("Move To Space", IconType.BoardSpace, IconColor.BoardSpaceYellow, "Move players to different board spaces.", ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly)]
[ModWikiPageURL("https://modwiki.example/wiki/Move_To_Space_Action")]
public class MoveSpaceAction : BoardPlayerTargetAction
{
	/// <summary>
	/// Each entry resolves on its own; an unresolved entry shows up as a null node in Spaces.
	/// </summary>
	[SerializeField]
	private ModAssetReference<BoardNode>[] m_spaces = new ModAssetReference<BoardNode>[0];

	private System.Random m_rand;

	public BoardNode[] Spaces
	{
		get
		{
			if (m_spaces.Length == 0)
			{
				return new BoardNode[0];
			}
			return m_spaces.Select((ModAssetReference<BoardNode> s) => s.Asset).ToArray();
		}
		set
		{
			m_spaces = value.Select((BoardNode s) => new ModAssetReference<BoardNode>(s)).ToArray();
		}
	}

	public MoveSpaceAction()
		: base(ModActionType.MoveSpace)
	{
	}

	public override YieldInstruction Execute(ModEvent modEvent)
	{
		// Must run before base.Execute, because the per-player calls read m_rand.
		m_rand = modEvent.GetActionRandomness();
		return base.Execute(modEvent);
	}

	protected override void PerformEventActionOnPlayer(BoardPlayer player)
	{
		BoardNode[] spaces = Spaces;
		if (spaces.Length != 0)
		{
			// The upper bound is exclusive: with 3 spaces the index is 0, 1 or 2. Each player
			// draws again, so players can land on different spaces.
			int spaceIndex = m_rand.Next(0, spaces.Length);
			BoardNode boardNode = spaces[spaceIndex];
			// Tweens on the player are cancelled even when the chosen entry is null. In that case
			// the player is not moved.
			LeanTween.cancel(player.gameObject);
			if (boardNode != null)
			{
				player.MoveTeleport(boardNode);
			}
		}
		else
		{
			Debug.LogError("No board spaces to move to!!!");
		}
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		ModEditorGui.DrawValue(this, "Spaces", typeof(MoveSpaceAction), typeof(BoardNode[]), "To Spaces");
		ImGui.TextWrapped("Adding multiple spaces will cause any affected players to move to one of the spaces randomly.\nIf multiple players are affected, they could move to different random spaces.");
	}

	protected override string GetAdvancedTargetLabel()
	{
		return "From Spaces";
	}
}

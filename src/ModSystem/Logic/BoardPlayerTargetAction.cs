/*
 * Turns a board-level target into the board players it covers and passes each player to a
 * per-player hook that subclasses override. A player component maps to its own player. A board
 * node maps to every player standing on it, and a board space does the same through its node.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
public class BoardPlayerTargetAction : TargetAction
{
	public BoardPlayerTargetAction(ModActionType actionType)
		: base(actionType)
	{
		TargetFlags = ModActionTargets.Source;
	}

	/// <summary>
	/// Components of any other type are ignored, so nothing runs for them.
	/// </summary>
	protected override void ExecuteOnTarget(Component component)
	{
		if (component is ModBoardPlayer modBoardPlayer)
		{
			PerformEventActionOnPlayer(modBoardPlayer.Player);
			return;
		}
		if (component is BoardNode boardNode)
		{
			ExecuteOnPlayersOnBoardNode(boardNode);
			return;
		}
		if (component is ModBoardSpace modBoardSpace)
		{
			BoardNode boardNode2 = modBoardSpace.GetBoardNode();
			ExecuteOnPlayersOnBoardNode(boardNode2);
		}
	}

	/// <summary>
	/// LastPlayer is run first and slots after it. A player who is both LastPlayer and in a slot is
	/// handled only once.
	/// </summary>
	private void ExecuteOnPlayersOnBoardNode(BoardNode boardNode)
	{
		if (boardNode.LastPlayer != null)
		{
			PerformEventActionOnPlayer(boardNode.LastPlayer);
		}
		foreach (BoardPlayer nodeSlot in boardNode.NodeSlots)
		{
			if (nodeSlot != null && nodeSlot != boardNode.LastPlayer)
			{
				PerformEventActionOnPlayer(nodeSlot);
			}
		}
	}

	/// <summary>
	/// Does nothing here; subclasses override it to act on each resolved player.
	/// </summary>
	protected virtual void PerformEventActionOnPlayer(BoardPlayer player)
	{
	}

	protected override string GetAdvancedTargetLabel()
	{
		return "Target Board Spaces";
	}

	protected override Type GetAcceptedTargetType()
	{
		return typeof(BoardNode[]);
	}
}

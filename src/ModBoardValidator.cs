/*
 * Checks a board mod's details and its scene board graph, and records errors, warnings and info in
 * a shared validation result. Some issues carry fix actions that add nodes to the scene.
 * OnValidateMod stores the mod and result in fields, then runs ValidateMapDetails and
 * ValidateBoard, which both read those fields. ValidateBoard finds every BoardNode and runs
 * depth-first searches over that node array. One search starts from the first node and follows
 * every connection type plus Move To Space targets; the others start from each Start and Graveyard
 * node and follow Forward/Back connections, one pass without and one with Move To Space targets.
 * Comparing the visited flags of these searches sorts nodes into unreachable and move-space-only
 * groups.
 */
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ModSystem.Logic;

public class ModBoardValidator : ModValidationCallbackReceiver
{
	/// <summary>
	/// Set on each OnValidateMod call. The private checks read this field, so they only work after
	/// it has been set.
	/// </summary>
	private BoardMod m_boardMod;
	private ModValidationResult m_result;
	/// <summary>
	/// Only colliders on the "WorldGround" layer count as solid ground for the capsule check under
	/// each space.
	/// </summary>
	private LayerMask m_solidGroundLayers = LayerMask.GetMask("WorldGround");
	/// <summary>
	/// One shared builder is reused by every GetBoardSpaceList call. Each call clears it and
	/// returns a new string from ToString.
	/// </summary>
	private readonly StringBuilder m_stringBuilder = new StringBuilder();

	public void OnValidateMod(PummelMod mod, ModValidationResult result)
	{
		// Every validator receives every mod, so non-board mods are ignored here.
		if(mod == null || mod.ModType != PummelModType.Board)
		{
			return;
		}

		m_boardMod = (BoardMod)mod;
		m_result = result;

		ValidateMapDetails();
		ValidateBoard();
	}

	private void ValidateMapDetails()
	{
		var details = m_boardMod.GetMapDetails();
		if(string.IsNullOrEmpty(details.description))
		{
			m_result.AddWarning("Empty board description.", "The description has not been set. You should add a short description that gives an overview of what the board is." +
				" This can be added through the \uF013 Board Settings option at the top of the hierarchy, under 'Board Details > Description'");
		}
		if(details.previewImage == null)
		{
			m_result.AddWarning("Missing board preview image.", "You should set a preview image. This image is displayed in the lobby and ruleset menus." +
				" It can be set through the \uF013 Board Settings option at the top of the hierarchy, under 'Board Details > Preview Image'");
		}
		// The warning fires only when a music clip is set and its volume is 0.1 or less. Ambience
		// uses a lower threshold of 0.05.
		if(details.music != null && details.musicVol <= 0.1f)
		{
			m_result.AddWarning("You have music set but the volume is very low.",
				"You have music set for your board mod but the volume is very low; you may not be able to hear it.");
		}
		if(details.ambience != null && details.ambienceVol <= 0.05f)
		{
			m_result.AddWarning("You have ambient sound set but the volume is very low.",
				"You have ambient sound set for your board mod but the volume is very low; you may not be able to hear it.");
		}
	}

	private void DepthFirstSearch(BoardNode currentNode, bool[] visitedNodes, BoardNode[] boardNodes, 
		bool directed, bool useMoveToSpaceAction)
	{
		// Nodes are identified by their index in the array. A node missing from the array (index
		// -1) or already visited ends this branch; that check also stops cycles.
		int nodeIndex = System.Array.IndexOf(boardNodes, currentNode);
		if(nodeIndex < 0 || visitedNodes[nodeIndex])
		{
			return;
		}
		visitedNodes[nodeIndex] = true;
		foreach(var connection in currentNode.nodeConnections)
		{
			// In directed mode, only Forward and Back connections are followed and every other
			// connection type is skipped. Undirected mode follows all types.
			if(directed && (connection.connection_type != BoardNodeConnectionDirection.Forward
				&& connection.connection_type != BoardNodeConnectionDirection.Back))
			{
				continue;
			}
			int nextNodeIndex = System.Array.IndexOf(boardNodes, connection.node);
			// A null or unlisted target gives index -1 and is skipped, so broken connections don't
			// stop the search.
			if(nextNodeIndex >= 0 && nextNodeIndex < visitedNodes.Length && !visitedNodes[nextNodeIndex])
			{
				DepthFirstSearch(connection.node, visitedNodes, boardNodes, directed, useMoveToSpaceAction);
			}
		}

		// After the board connections, the targets of any MoveSpace actions in this node's child
		// space events are also searched, when requested.
		if(!useMoveToSpaceAction)
		{
			return;
		}
		var boardSpaceEvents = currentNode.gameObject.GetComponentsInChildren<ModBoardSpaceEvent>();
		if(boardSpaceEvents == null || boardSpaceEvents.Length == 0)
		{
			return;
		}
		for(int i = 0; i < boardSpaceEvents.Length; i++)
		{
			var actions = boardSpaceEvents[i].GetAllActions();
			foreach(var action in actions)
			{
				if(action == null || action.Type != ModActionType.MoveSpace)
				{
					continue;
				}
				var moveSpaceActions = (MoveSpaceAction)action;
				foreach(var space in moveSpaceActions.Spaces)
				{
					if(space != null)
					{
						// Move To Space targets continue in the same mode, with Move To Space
						// following still on.
						DepthFirstSearch(space, visitedNodes, boardNodes, directed, true);
					}
				}
			}
		}
	}

	private void ValidateBoard()
	{
		// board state variables
		bool noBoardNodes = false;
		// This flag becomes true when a Graveyard is found. The no-graveyard warning fires only
		// while it stays false.
		bool noGraveyard = false;
		bool unreachableSpaces = false;
		bool noOutgoingConnections = false;
		bool noGoalSpace = false;
		List<BoardNode> infoNodes = new List<BoardNode>();
		bool blockingGoalSpawn = false;
		List<BoardNode> blockingGoalSpawnNodes = new List<BoardNode>();
		List<BoardNode> noOutgoingNodes = new List<BoardNode>();
		List<BoardNode> unreachableNodes = new List<BoardNode>();
		List<BoardNode> unsupportedSpaces = new List<BoardNode>();
		var disconnectedSpaces = false;
		int startCount = 0;
		int nodesThatSupportChest = 0;
		bool notAboveSolidGround = false;

		BoardNode[] boardNodes = GameObject.FindObjectsOfType<BoardNode>();
		if(boardNodes == null || boardNodes.Length == 0)
		{
			noBoardNodes = true;
		}
		else
		{
			// Each array is indexed like boardNodes. Start and Graveyard searches all write into
			// the same arrays, so a node counts as reached from any of them.
			bool[] nodesFromFirstNode = new bool[boardNodes.Length];
			bool[] nodesFromStartNode = new bool[boardNodes.Length];
			bool[] nodesFromStartNodeIgnoringMoveSpace = new bool[boardNodes.Length];

			// start depth-first search for disconnected spaces, from first available node
			DepthFirstSearch(boardNodes[0], nodesFromFirstNode, boardNodes, false, true);

			foreach(BoardNode boardNode in boardNodes)
			{
				// check if board space is above solid ground
				if(!Physics.CheckCapsule(boardNode.NodePosition, boardNode.NodePosition - Vector3.up, 0.8f, m_solidGroundLayers))
				{
					notAboveSolidGround = true;
					unsupportedSpaces.Add(boardNode);
				}

				if(boardNode.CanSupportGoalSpawn())
				{
					// The trophy chest error needs at least two such spaces.
					nodesThatSupportChest++;
				}

				if(boardNode.BaseNodeType == BoardNodeType.Start)
				{
					startCount++;

					// start impassable depth-first search following board connections only
					DepthFirstSearch(boardNode, nodesFromStartNode, boardNodes, true, false);
					// start impassable depth-first search that includes connections placed in 'MoveToSpaceActions'
					DepthFirstSearch(boardNode, nodesFromStartNodeIgnoringMoveSpace, boardNodes, true, true);
				}
				else if(boardNode.BaseNodeType == BoardNodeType.Graveyard)
				{
					// Graveyards seed the same searches as Start, because respawning there also
					// lets players reach the spaces that follow.
					noGraveyard = true;
					// start impassable depth-first search from graveyard space; these should also be
					// counted as spaces that can lead to the goal and hence are not "unreachable."
					DepthFirstSearch(boardNode, nodesFromStartNode, boardNodes, true, false);
					DepthFirstSearch(boardNode, nodesFromStartNodeIgnoringMoveSpace, boardNodes, true, true);
				}

				// check for outgoing connections, must have at least one
				bool hasOutgoingNode = false;
				// Only an enabled Forward or Back connection to a node that is active in the
				// hierarchy counts as an exit. For example, a space whose only connection is
				// marked disabledOnStart is still a dead end.
				foreach(var nodeConnection in boardNode.nodeConnections)
				{
					if(nodeConnection.connection_type == BoardNodeConnectionDirection.Forward
						|| nodeConnection.connection_type == BoardNodeConnectionDirection.Back)
					{
						if(nodeConnection.node != null && nodeConnection.node.gameObject.activeInHierarchy
							&& !nodeConnection.disabledOnStart)
						{
							hasOutgoingNode = true;
							break;
						}
					}
				}
				if(!hasOutgoingNode)
				{
					noOutgoingConnections = true;
					noOutgoingNodes.Add(boardNode);
				}
			}

			// if impassable nodes contains a false...
			if(nodesFromStartNode.Contains(false))
			{
				// Some node is missing from the plain-connection search. That chooses the info
				// message below, unless the blocking-goal error replaces it.
				noGoalSpace = true;
				// ... then it implies there are unreachable spaces and they are likely disconnected
				for(int i = 0; i < boardNodes.Length; i++)
				{
					// These nodes are reached only through Move To Space targets. If the chest can
					// spawn on them (blockGoalSpawn is off), players might never reach the goal,
					// so the issue becomes an error.
					if(!nodesFromStartNode[i] && nodesFromStartNodeIgnoringMoveSpace[i])
					{
						// is a "move to space" space
						infoNodes.Add(boardNodes[i]);
						if(!boardNodes[i].blockGoalSpawn)
						{
							blockingGoalSpawn = true;
							blockingGoalSpawnNodes.Add(boardNodes[i]);
						}
					}
					// Missed even when Move To Space targets are followed, so nothing from any
					// Start or Graveyard leads here.
					if(!nodesFromStartNodeIgnoringMoveSpace[i])
					{
						// it's unreachable
						unreachableSpaces = true;
						unreachableNodes.Add(boardNodes[i]);
					}
				}
			}

			// This differs from the unreachable check: it starts from the first node in the array
			// and follows every connection type, so it only reports groups that are linked to
			// nothing else.
			disconnectedSpaces = nodesFromFirstNode.Contains(false);
		}

		if(noBoardNodes)
		{
			// The fix builds a three-node circuit that includes a Start. For that reason the
			// missing-Start error below offers no second fix when the board is empty.
			m_result.AddError("Your map has no board nodes!", "Your board needs to contain at least three board nodes connected in a circuit.",
				"", new System.Action(AddValidMap));
		}
		if(unreachableSpaces)
		{
			m_result.AddError("You have unreachable board spaces!", "All spaces must be reachable by either a connection from another space, or by a 'Move To Space' action.\n"
				+ GetBoardSpaceList(unreachableNodes) + "\nTo resolve this error, you should add board connections that go to these spaces.");
		}
		// Because of the else-if, the blocking error replaces the info message for the same
		// move-space-only nodes.
		if(blockingGoalSpawn)
		{
			m_result.AddError("Players may not be able to reach the goal!", "Your board contains spaces that cannot be " 
				+ "accessed through traditional gameplay. The trophy chest should always be accessible by the player through dice rolls or respawning at a graveyard. \n" 
				+ GetBoardSpaceList(blockingGoalSpawnNodes) + "\nTo resolve this error, you should enable 'Block Goal Spawn' on these spaces, or make sure they're connected through board connections.");
		}
		else if(noGoalSpace)
		{
			m_result.AddInfo("You have board spaces only reachable through 'Move To Space' actions.", "Your board contains spaces that cannot be accessed through traditional gameplay. " 
				+ "They can only be accessed through 'Move To Space' actions, or connections that lead from a space only accessible via a 'Move To Space' action. This is not an error but player's may be confused " 
				+ "as to how to reach these spaces. \n" + GetBoardSpaceList(infoNodes) + "\nMake sure all board spaces can be accessed as you expect. " 
				+ "Disregard this message if you know what you're doing.");
		}
		if(disconnectedSpaces)
		{
			m_result.AddError("You have disconnected board spaces!", "Some of your board spaces are completely disconnected from the rest of the board. " 
				+ "All board spaces should be connected such that there are no disconnected groups of board spaces. Connect the separate groups of board spaces together.");
		}
		if(noOutgoingConnections)
		{
			m_result.AddError("You have one or more board spaces that have no outgoing connections!", "Boards cannot contain dead-ends. Every board space needs at least one outgoing connection that is not disabled.\n" 
				+ GetBoardSpaceList(noOutgoingNodes) + "\nAdd an outgoing connection to these nodes.\n" 
				+ " - It must be a board connection; 'Move To Space' actions don't count.\n" 
				+ " - If you have connections but they're all marked as 'Start Disabled', change it so at least one connection is not marked as 'Start Disabled'.");
		}
		if (startCount == 0)
		{
			if (noBoardNodes)
			{
				m_result.AddError("You are missing a \"Start\" board space!", "Every board needs exactly one \"Start\" board space. Press \"Fix\" to add one.");
			}
			else
			{
				// A Start fix is offered only when nodes already exist; an empty board gets the
				// AddValidMap fix instead.
				m_result.AddError("You are missing a \"Start\" board space!", "Every board needs exactly one \"Start\" board space. Press \"Fix\" to add one.",
					"", new System.Action(AddStartNode));
			}
		}
		else if(startCount > 1)
		{
			m_result.AddError($"You have {startCount} \"Start\" board spaces!", "Board mods require exactly one \"Start\" space. This is where players begin at the start of a game." 
				+ " You should change the extra \"Start\" spaces to another board space type, or remove them.");
		}

		if (!noGraveyard)
		{
			// The graveyard fix connects to a Start node, so it is offered only when exactly one
			// Start exists.
			if(startCount == 1)
			{
				m_result.AddWarning("You have no \"Graveyard\" board spaces!", "Consider adding one or more graveyard-type board spaces. "
					+ "Without a graveyard players will respawn at the \"Start\" board space when they die.", "", new System.Action(AddGraveyardNode));
			}
			else
			{
				m_result.AddWarning("You have no \"Graveyard\" board spaces!", "Consider adding one or more graveyard-type board spaces. "
					+ "Without a graveyard players will respawn at the \"Start\" board space when they die.");
			}
		}

		// With zero or one chest-capable space, an error is recorded. The message lists the space
		// kinds that cannot hold the chest.
		if(nodesThatSupportChest < 2)
		{
			m_result.AddError("You have too few board spaces for the trophy chest to spawn on!", "You should have at least two spaces that can support the trophy chest/weapon cache." 
				+ " The following spaces cannot support the chest/weapons cache:\n" 
				+ "- Intersections with multiple outgoing connections\n- \"Pathing\" spaces\n- \"Graveyard\" spaces" 
				+ "\n- Board spaces with 'Block Goal Spawn' enabled\n" 
				+ "You need at least two spaces that don't fall into any of the categories above.");
		}

		if(notAboveSolidGround)
		{
			m_result.AddWarning("One or more board spaces are not above solid ground.", "Board spaces should have a collider or a prop with a collider placed beneath them set to the \"WorldGround\" layer." 
				+ " Without this, players may not move as you'd expect them to.\n "
				+ GetBoardSpaceList(unsupportedSpaces) + "\nTo resolve this warning, check that all objects below your board spaces have a collider and are in the \"WorldGround\" layer.");
		}
	}


	private void AddStartNode()
	{
		// Places the new Start at the origin without connecting it to anything.
		AddBoardNode(BoardNodeType.Start, Vector3.zero);
	}

	/// <summary>
	/// Builds a loop: Start (0,0,0) goes to Gold (4,0,0), then to Hazard (0,0,-4), then back to
	/// Start. Each of these connections is a Forward walking connection, so every node has an
	/// outgoing exit.
	/// </summary>
	private void AddValidMap()
	{
		var startNode = AddBoardNode(BoardNodeType.Start, Vector3.zero);
		var goldNode = AddBoardNode(BoardNodeType.Gold, new Vector3(4.0f, 0.0f, 0.0f));
		var hazardNode = AddBoardNode(BoardNodeType.Hazard, new Vector3(0.0f, 0.0f, -4.0f));

		startNode.ConnectTo(goldNode, BoardNodeConnectionDirection.Forward, BoardNodeTransition.Walking);
		goldNode.ConnectTo(hazardNode, BoardNodeConnectionDirection.Forward, BoardNodeTransition.Walking);
		hazardNode.ConnectTo(startNode, BoardNodeConnectionDirection.Forward, BoardNodeTransition.Walking);
	}

	private void AddGraveyardNode()
	{
		// If several Start nodes exist, the last one in the array is kept.
		BoardNode startNode = null;
		var allNodes = GameObject.FindObjectsOfType<BoardNode>();
		foreach(var node in allNodes)
		{
			if(node.BaseNodeType == BoardNodeType.Start)
			{
				startNode = node;
			}
		}

		// The graveyard is placed at (-4,0,0). It is left unconnected when no Start exists.
		var graveyardNode = AddBoardNode(BoardNodeType.Graveyard, new Vector3(-4.0f, 0.0f, 0.0f));
		if(startNode != null)
		{
			graveyardNode.ConnectTo(startNode, BoardNodeConnectionDirection.Forward, BoardNodeTransition.Walking);
		}
	}

	private BoardNode AddBoardNode(BoardNodeType type, Vector3 position = default(Vector3))
	{
		// Creates a board-space object under the editor root. Its ModBoardSpace gets the position
		// and type, and the BoardNode on the same object is returned for connecting.
		var obj = EditorSystem.Instance.AddGameObject(ObjectType.BoardSpace, EditorSystem.Instance.Root());
		ModBoardSpace node = obj.GetComponent<ModBoardSpace>();
		node.transform.position = position;
		node.baseNodeType = type;

		return node.GetComponent<BoardNode>();
	}

	/// <summary>
	/// Builds a newline-separated list such as "- Space at (1.0, 0.0, 2.0)". Entries that are null
	/// or have no game object print "...".
	/// </summary>
	private string GetBoardSpaceList(List<BoardNode> nodes)
	{
		m_stringBuilder.Clear();
		m_stringBuilder.Append("\nAffected spaces are: \n- ");
		m_stringBuilder.Append(string.Join("\n- ", nodes.Select(t => t == null || t.gameObject == null ? "..." : 
			$"{t.gameObject.name} at {t.gameObject.transform.position}")));
		m_stringBuilder.Append("\n");
		return m_stringBuilder.ToString();
	}
}

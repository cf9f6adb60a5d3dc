/*
 * Builds a graph of navigation nodes and finds paths through it. In play mode each node adds
 * itself to the shared static Nodes list. Each node keeps an array of neighbour links. In the
 * editor, deactivating a node cuts its links in both directions and remembers them, and enabling
 * it again restores the links to neighbours that are still active. A path query snaps world
 * positions to the nearest node with a clear line of sight. It then searches outward over the
 * links using heap-ordered search nodes, and reverses the back-linked result so it reads from
 * start to target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LlockhamIndustries.ExtensionMethods;
using UnityEngine;

[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.example/wiki/AI_Navigation_Node_Component")]
[ModSerialized(typeof(ModAINavigation), "AI Navigation Node", "\uF544", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Blue, "Gameplay", PummelModTypeFlags.Minigame, true)]
[ModCustomGizmo(typeof(ModAINavigationGizmo), true, false)]
public class ModAINavigation : ModBehaviour
{
	/// <summary>
	/// The node stores itself as the base Component; SetupComponents assigns it.
	/// </summary>
	private ModAINavigation m_aiNavigation
	{
		get
		{
			return (ModAINavigation)this.Component;
		}
		set
		{
			this.Component = value;
		}
	}

	public ModAINavigation[] ConnectedNodes
	{
		get
		{
			return this.m_connectedNodes;
		}
		set
		{
			this.m_connectedNodes = value;
		}
	}

	public bool IsAIGoal
	{
		get
		{
			return this.m_isAIGoal;
		}
		set
		{
			this.m_isAIGoal = value;
		}
	}

	/// <summary>
	/// Outside play mode this prunes links to destroyed neighbours on every physics step.
	/// </summary>
	public void FixedUpdate()
	{
		if (!ModBehaviour.IsPlayMode)
		{
			this.BasicSetup();
		}
	}

	/// <summary>
	/// In play mode a node's ID is its index in Nodes at registration. GetPath sizes its visited
	/// set by the highest ID and indexes it by ID, so IDs are only valid for nodes registered here.
	/// </summary>
	protected override void Awake()
	{
		if (ModBehaviour.IsPlayMode)
		{
			this.m_nodeID = ModAINavigation.Nodes.Count;
			ModAINavigation.Nodes.Add(this);
		}
		base.Awake();
	}

	public override void SetupComponents()
	{
		this.m_aiNavigation = this;
	}

	private void BasicSetup()
	{
		// RemoveAt returns a new array, so stepping i back rechecks the element that shifted into
		// slot i; for example [A, null, null, B] becomes [A, B].
		for (int i = 0; i < this.m_connectedNodes.Length; i++)
		{
			if (this.m_connectedNodes[i] == null)
			{
				this.m_connectedNodes = this.m_connectedNodes.RemoveAt(i);
				i--;
			}
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		ModAINavigation.Nodes.Remove(this);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Carries on only when the GameObject itself is inactive or sits under UndoDeletedObjects;
		// merely disabling the component or deactivating an ancestor keeps every link.
		if (base.gameObject.activeSelf && !(base.transform.parent.name == "UndoDeletedObjects"))
		{
			return;
		}
		if (EditorSystem.Instance != null && EditorSystem.Instance.State == EditorState.Editing)
		{
			// Each link, duplicates included, goes into m_hiddenNodes for OnEnable, while the
			// distinct list makes sure each neighbour is detached only once.
			List<ModAINavigation> distinctNeighbours = new List<ModAINavigation>();
			foreach (ModAINavigation neighbour in this.m_connectedNodes)
			{
				this.m_hiddenNodes.Add(neighbour);
				if (!distinctNeighbours.Contains(neighbour))
				{
					distinctNeighbours.Add(neighbour);
				}
			}
			foreach (ModAINavigation neighbour in distinctNeighbours)
			{
				this.m_connectedNodes = this.m_connectedNodes.Remove(neighbour);
				// Removes the neighbour's link back to this node, so neither side is left holding
				// a one-way link.
				neighbour.ConnectedNodes = neighbour.ConnectedNodes.Remove(this);
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (EditorSystem.Instance != null && EditorSystem.Instance.State == EditorState.Editing)
		{
			// Runs count times over a shrinking list. A reconnected entry is removed, so readIndex
			// stays put; an unavailable one is skipped by advancing readIndex. For example, [A
			// inactive, B active] leaves [A].
			int count = this.m_hiddenNodes.Count;
			int readIndex = 0;
			for (int i = 0; i < count; i++)
			{
				ModAINavigation hiddenNode = this.m_hiddenNodes[readIndex];
				if (hiddenNode != null && hiddenNode.isActiveAndEnabled)
				{
					// Restores both directions, mirroring the detach in OnDisable.
					this.ConnectToNode(hiddenNode);
					hiddenNode.ConnectToNode(this);
					this.m_hiddenNodes.Remove(hiddenNode);
				}
				else
				{
					readIndex++;
				}
			}
		}
	}

	/// <summary>
	/// Appends without checking for an existing link, so repeated calls give duplicate entries.
	/// </summary>
	public void ConnectToNode(ModAINavigation node)
	{
		int newLength = this.m_connectedNodes.Length + 1;
		Array.Resize<ModAINavigation>(ref this.m_connectedNodes, newLength);
		this.m_connectedNodes[newLength - 1] = node;
	}

	public int GetNodeID()
	{
		return this.m_nodeID;
	}

	public static void ClearNodes()
	{
		ModAINavigation.Nodes.Clear();
	}

	private static ModAINavigation FindClosest(Vector3 pos)
	{
		// Squared distances avoid a square root. Nodes whose linecast to pos hits the mask are
		// skipped, and null comes back if no node qualifies.
		float closestSqrDistance = float.MaxValue;
		ModAINavigation closest = null;
		foreach (ModAINavigation node in ModAINavigation.Nodes)
		{
			float sqrMagnitude = (pos - node.transform.position).sqrMagnitude;
			RaycastHit raycastHit;
			if (sqrMagnitude < closestSqrDistance && !Physics.Linecast(node.transform.position, pos, out raycastHit, 3073, QueryTriggerInteraction.Ignore))
			{
				closest = node;
				closestSqrDistance = sqrMagnitude;
			}
		}
		return closest;
	}

	public static ModAINavigation GetAIGoalNode()
	{
		// Returns the first goal in registration order.
		for (int i = 0; i < ModAINavigation.Nodes.Count; i++)
		{
			if (ModAINavigation.Nodes[i].IsAIGoal)
			{
				return ModAINavigation.Nodes[i];
			}
		}
		return null;
	}

	public static ModAISearchNode GetPath(ModAINavigation startNode, Vector3 endPos)
	{
		// The search returns a chain from the target back to the start, so it is reversed here.
		return ModAINavigation.Reverse(ModAINavigation.GetPath(startNode, ModAINavigation.FindClosest(endPos)));
	}

	public static ModAISearchNode GetPath(Vector3 startPos, Vector3 endPos)
	{
		return ModAINavigation.Reverse(ModAINavigation.GetPath(ModAINavigation.FindClosest(startPos), ModAINavigation.FindClosest(endPos)));
	}

	/// <summary>
	/// Collects the chain and relinks it in the opposite order, ending with next = null; for
	/// example target→B→start becomes start→B→target.
	/// </summary>
	private static ModAISearchNode Reverse(ModAISearchNode startNode)
	{
		if (startNode == null)
		{
			return null;
		}
		List<ModAISearchNode> list = new List<ModAISearchNode>();
		while (startNode != null)
		{
			list.Add(startNode);
			startNode = startNode.next;
		}
		list.Reverse();
		ModAISearchNode modAISearchNode = list[0];
		for (int i = 1; i < list.Count; i++)
		{
			modAISearchNode.next = list[i];
			modAISearchNode = list[i];
		}
		modAISearchNode.next = null;
		return list[0];
	}

	public static ModAISearchNode GetPath(ModAINavigation start, ModAINavigation target)
	{
		ModAIMinHeap openNodes = new ModAIMinHeap();
		openNodes.Add(new ModAISearchNode(start, 0f, 0f, null));
		// The visited set must hold the highest registered ID, even when Nodes has fewer entries
		// than that ID.
		int idCount = ModAINavigation.Nodes.Count;
		foreach (ModAINavigation navNode in ModAINavigation.Nodes)
		{
			idCount = Math.Max(idCount, navNode.GetNodeID() + 1);
		}
		BitArray visited = new BitArray(idCount);
		while (openNodes.HasNext())
		{
			ModAISearchNode current = openNodes.ExtractFirst();
			// Skips entries whose node has been destroyed.
			if (current != null && !(current.node == null))
			{
				if (current.node == target)
				{
					// The returned node links back through next to the start node.
					return new ModAISearchNode(target, current.pathCost + 1f, current.cost + 1f, current);
				}
				for (int i = 0; i < current.node.ConnectedNodes.Length; i++)
				{
					ModAINavigation neighbour = current.node.ConnectedNodes[i];
					// A neighbour is marked visited when it is queued, not when it is extracted,
					// so it is queued at most once.
					if (!(neighbour == null) && !visited.Get(neighbour.GetNodeID()))
					{
						visited.Set(neighbour.GetNodeID(), true);
						// Both cost arguments get the accumulated straight-line length, with no
						// estimate toward the target; for example, a step from (0,0,0) to (3,4,0)
						// adds 5.
						openNodes.Add(new ModAISearchNode(neighbour, current.pathCost + (current.node.transform.position - neighbour.transform.position).magnitude, current.pathCost + (current.node.transform.position - neighbour.transform.position).magnitude, current));
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Starts empty rather than null, so Length and Resize work before any link exists.
	/// </summary>
	[SerializeField]
	private ModAINavigation[] m_connectedNodes = new ModAINavigation[0];

	/// <summary>
	/// Not serialized; holds the links cut in OnDisable until OnEnable restores them.
	/// </summary>
	private List<ModAINavigation> m_hiddenNodes = new List<ModAINavigation>();

	public static List<ModAINavigation> Nodes = new List<ModAINavigation>();

	/// <summary>
	/// Stays int.MaxValue until Awake registers the node in play mode.
	/// </summary>
	private int m_nodeID = int.MaxValue;

	[SerializeField]
	private bool m_isAIGoal;
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One space of the game board: its type, its links to other spaces, the players standing on it,
/// what happens to a player who lands on or passes it, and whether a goal may spawn beside it.
/// </summary>
public class BoardNode : MonoBehaviour
{
    /// <summary>
    /// Number of players that can stand on one space side by side.
    /// </summary>
    public const int SLOT_COUNT = 8;

    /// <summary>
    /// Spacing between the standing slots of a space, in scene units.
    /// </summary>
    private const float SLOT_SPACING = 0.6f;

    /// <summary>
    /// Health given by a heal space, damage dealt by a hazard space and keys given by a gold space.
    /// </summary>
    public int healAmount = 3;
    public int damageAmount = 3;
    public int goldAmount = 3;

    public BoardNodeConnection[] nodeConnections = new BoardNodeConnection[0];

    /// <summary>
    /// The mod component that wraps this node, or null for a node that no mod placed.
    /// </summary>
    public ModBoardSpace modBoardSpace;

    public BoardNodeType BaseNodeType;
    public BoardNodeType CurrentNodeType;
    /// <summary>
    /// How the landing event is chosen: none, the action of the node's type (eventAction), or the
    /// mod space's own trigger (Custom).
    /// </summary>
    public BoardNodeEventType nodeEventType = BoardNodeEventType.NodeType;
    public NodeEventAction eventAction;

    /// <summary>
    /// Whether the space offers its interactions to players who pass it.
    /// </summary>
    public bool hasInteraction;
    public bool CurHasInteraction;

    /// <summary>
    /// Goal spawn settings: blocked, the angle around the space and the distance from it.
    /// </summary>
    public bool blockGoalSpawn;
    public float yRotation;
    public float dist = 1.5f;

    /// <summary>
    /// Whether passing the space uses up a step of the roll (so it can be landed on).
    /// </summary>
    public bool ConsumeStepOnPass = true;
    public bool StopRocket;
    public bool DisabledOnStart;

    /// <summary>
    /// The custom space prefab chosen for this node and the one last built for it (-1: none).
    /// </summary>
    public int modCustomNodePrefabIndex;
    public int CurrentModCustomNodePrefabIndex = -1;
    private GameObject m_customSpaceObject;

    /// <summary>
    /// The players standing on this space, one per slot; null for an empty slot.
    /// </summary>
    public BoardPlayer[] NodeSlots = new BoardPlayer[SLOT_COUNT];

    /// <summary>
    /// The player who last arrived on this space.
    /// </summary>
    public BoardPlayer LastPlayer { get; private set; }

    private bool m_enabledState = true;
    private readonly List<Interaction> m_interactions = new List<Interaction>();

    /// <summary>
    /// Whether the space takes part in play. A disabled space is skipped by movement and goals.
    /// </summary>
    public bool EnabledState
    {
        get { return m_enabledState; }
        set { m_enabledState = value; }
    }

    /// <summary>
    /// The point players stand on and links are drawn to.
    /// </summary>
    public Vector3 NodePosition
    {
        get { return transform.position; }
    }

    public List<Interaction> Interactions
    {
        get { return m_interactions; }
    }

    public void AddInteraction(Interaction interaction)
    {
        m_interactions.Add(interaction);
    }

    #region Connections

    /// <summary>
    /// Links this node to another one. A forward link is stored here and its backward partner on the
    /// other node (and the other way round); a two-way link is stored on both as Both.
    /// </summary>
    public void ConnectTo(BoardNode node, BoardNodeConnectionDirection direction, BoardNodeTransition transition)
    {
        if (node == null || node == this)
        {
            return;
        }
        DisconnectFrom(node);
        BoardNodeConnectionDirection other = direction;
        if (direction == BoardNodeConnectionDirection.Forward)
        {
            other = BoardNodeConnectionDirection.Back;
        }
        else if (direction == BoardNodeConnectionDirection.Back)
        {
            other = BoardNodeConnectionDirection.Forward;
        }
        nodeConnections = Add(nodeConnections, new BoardNodeConnection(node, direction, transition));
        node.nodeConnections = Add(node.nodeConnections, new BoardNodeConnection(this, other, transition));
    }

    /// <summary>
    /// Removes every link between this node and the other one, on both sides.
    /// </summary>
    public void DisconnectFrom(BoardNode node)
    {
        nodeConnections = RemoveTo(nodeConnections, node);
        if (node != null)
        {
            node.nodeConnections = RemoveTo(node.nodeConnections, this);
        }
    }

    private static BoardNodeConnection[] Add(BoardNodeConnection[] connections, BoardNodeConnection connection)
    {
        List<BoardNodeConnection> list = new List<BoardNodeConnection>(connections);
        list.Add(connection);
        return list.ToArray();
    }

    private static BoardNodeConnection[] RemoveTo(BoardNodeConnection[] connections, BoardNode node)
    {
        List<BoardNodeConnection> list = new List<BoardNodeConnection>(connections);
        list.RemoveAll(c => c == null || c.node == node);
        return list.ToArray();
    }

    private static bool Goes(BoardNodeConnection connection, BoardNodeConnectionDirection direction)
    {
        return connection.connection_type == direction || connection.connection_type == BoardNodeConnectionDirection.Both;
    }

    /// <summary>
    /// The enabled nodes reached through enabled links of the given direction and transition.
    /// </summary>
    public List<BoardNode> GetConnectedNodes(BoardNodeConnectionDirection direction, BoardNodeTransition transition)
    {
        List<BoardNode> nodes = new List<BoardNode>();
        foreach (BoardNodeConnection connection in nodeConnections)
        {
            if (connection == null || connection.node == null || !connection.isEnabled || !connection.node.EnabledState)
            {
                continue;
            }
            if (connection.transition == transition && Goes(connection, direction) && !nodes.Contains(connection.node))
            {
                nodes.Add(connection.node);
            }
        }
        return nodes;
    }

    /// <summary>
    /// The links a player may take forward from here. Random teleports count once, as the first of
    /// them; with includeDisabled, links and nodes switched off count too. The player is the one
    /// asking; a player standing on a graveyard may only take its forward links, as anyone.
    /// </summary>
    public List<BoardNodeConnection> GetForwardConnections(BoardPlayer player, bool includeDisabled)
    {
        List<BoardNodeConnection> list = new List<BoardNodeConnection>();
        bool hasRandomTeleport = false;
        foreach (BoardNodeConnection connection in nodeConnections)
        {
            if (connection == null || connection.node == null || !Goes(connection, BoardNodeConnectionDirection.Forward))
            {
                continue;
            }
            if (!includeDisabled && (!connection.isEnabled || !connection.node.EnabledState))
            {
                continue;
            }
            if (connection.transition == BoardNodeTransition.RandomTeleport)
            {
                if (hasRandomTeleport)
                {
                    continue;
                }
                hasRandomTeleport = true;
            }
            list.Add(connection);
        }
        return list;
    }

    /// <summary>
    /// The nodes a player may move to next from here (see GetForwardConnections).
    /// </summary>
    public List<BoardNode> GetForwardNodes(BoardPlayer player, bool includeDisabled)
    {
        List<BoardNode> nodes = new List<BoardNode>();
        foreach (BoardNodeConnection connection in GetForwardConnections(player, includeDisabled))
        {
            nodes.Add(connection.node);
        }
        return nodes;
    }

    /// <summary>
    /// Picks the destination of a random teleport link: one of the enabled random teleport targets.
    /// </summary>
    public BoardNode GetRandomTeleportTarget(System.Random rand)
    {
        List<BoardNode> targets = GetConnectedNodes(BoardNodeConnectionDirection.Forward, BoardNodeTransition.RandomTeleport);
        if (targets.Count == 0)
        {
            return null;
        }
        return targets[rand.Next(0, targets.Count)];
    }

    /// <summary>
    /// True when another node leads here by a teleport or random teleport link.
    /// </summary>
    public bool HasIncomingTeleportConnections()
    {
        foreach (BoardNodeConnection connection in nodeConnections)
        {
            if (connection == null || connection.node == null)
            {
                continue;
            }
            if ((connection.transition == BoardNodeTransition.Teleport || connection.transition == BoardNodeTransition.RandomTeleport)
                && Goes(connection, BoardNodeConnectionDirection.Back))
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region Goal spawning

    /// <summary>
    /// Whether moving over this space uses up a step of the roll: never for pathing spaces, as set
    /// for custom spaces, always for the other types.
    /// </summary>
    public bool CostsAStepToPass()
    {
        if (CurrentNodeType == BoardNodeType.Pathing)
        {
            return false;
        }
        if (CurrentNodeType == BoardNodeType.Custom)
        {
            return ConsumeStepOnPass;
        }
        return true;
    }

    /// <summary>
    /// The space's shape allows a goal: it can be landed on, is no intersection, no teleport end and
    /// no graveyard.
    /// </summary>
    public bool CanNaturallySupportGoalSpawn()
    {
        return !HasIncomingTeleportConnections()
            && GetForwardNodes(null, false).Count <= 1
            && CostsAStepToPass()
            && CurrentNodeType != BoardNodeType.Graveyard;
    }

    /// <summary>
    /// The shape allows a goal and the creator did not block it.
    /// </summary>
    public bool CanSupportGoalSpawnBasic()
    {
        return CanNaturallySupportGoalSpawn() && !blockGoalSpawn;
    }

    /// <summary>
    /// A goal may spawn here now: allowed, the space is enabled and no player stands on it.
    /// </summary>
    public bool CanSupportGoalSpawn()
    {
        if (!CanSupportGoalSpawnBasic() || !EnabledState || !gameObject.activeInHierarchy)
        {
            return false;
        }
        foreach (BoardPlayer player in NodeSlots)
        {
            if (player != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Where a goal beside this space stands: dist units from the space at yRotation degrees, facing
    /// the space.
    /// </summary>
    public void GetGoalSpawnTransform(out Vector3 position, out Quaternion rotation)
    {
        Quaternion around = Quaternion.Euler(0f, yRotation, 0f);
        position = NodePosition + around * Vector3.forward * dist;
        rotation = around * Quaternion.Euler(0f, 180f, 0f);
    }

    /// <summary>
    /// Turns the goal spot away from the path: the goal stands square to the direction from the
    /// previous space to the next one.
    /// </summary>
    public void CalculateRotation()
    {
        Vector3 pathDirection = Vector3.zero;
        foreach (BoardNodeConnection connection in nodeConnections)
        {
            if (connection == null || connection.node == null)
            {
                continue;
            }
            Vector3 toNode = connection.node.NodePosition - NodePosition;
            if (connection.connection_type == BoardNodeConnectionDirection.Back)
            {
                toNode = -toNode;
            }
            pathDirection += toNode.normalized;
        }
        pathDirection.y = 0f;
        if (pathDirection.sqrMagnitude < 0.0001f)
        {
            return;
        }
        Vector3 side = Vector3.Cross(Vector3.up, pathDirection.normalized);
        yRotation = Quaternion.LookRotation(side).eulerAngles.y;
    }

    #endregion

    #region Players on the space

    /// <summary>
    /// Puts the player into the first free slot and returns its index.
    /// </summary>
    public int AddPlayer(BoardPlayer player)
    {
        LastPlayer = player;
        for (int i = 0; i < NodeSlots.Length; i++)
        {
            if (NodeSlots[i] == player)
            {
                return i;
            }
        }
        for (int i = 0; i < NodeSlots.Length; i++)
        {
            if (NodeSlots[i] == null)
            {
                NodeSlots[i] = player;
                return i;
            }
        }
        return -1;
    }

    public void RemovePlayer(BoardPlayer player)
    {
        for (int i = 0; i < NodeSlots.Length; i++)
        {
            if (NodeSlots[i] == player)
            {
                NodeSlots[i] = null;
            }
        }
        if (LastPlayer == player)
        {
            LastPlayer = null;
        }
    }

    /// <summary>
    /// Where the player in the given slot stands: the space itself when alone, else around it.
    /// </summary>
    public Vector3 GetSlotPosition(int slot)
    {
        int count = 0;
        foreach (BoardPlayer player in NodeSlots)
        {
            if (player != null)
            {
                count++;
            }
        }
        if (count <= 1 || slot < 0)
        {
            return NodePosition;
        }
        float angle = 360f / NodeSlots.Length * slot;
        return NodePosition + Quaternion.Euler(0f, angle, 0f) * Vector3.forward * SLOT_SPACING;
    }

    #endregion

    #region Events

    /// <summary>
    /// Heals the player by the amount, up to the player's maximum health.
    /// </summary>
    public void RunGiveHealth(BoardPlayer player, int amount)
    {
        player.GiveHealth(amount);
    }

    /// <summary>
    /// Runs what the space does to a player who lands on it: the built-in action of its type, or
    /// the mod space's enter trigger for a custom space.
    /// </summary>
    public IEnumerator DoLandEvent(BoardPlayer player, int seed)
    {
        if (nodeEventType == BoardNodeEventType.Custom)
        {
            if (modBoardSpace != null)
            {
                yield return modBoardSpace.DoEventForTrigger(0, player, seed);
                while (modBoardSpace.HasBoardSpaceEvent() && modBoardSpace.IsRunningActionsForTriggerAtIndex(0))
                {
                    yield return null;
                }
            }
            yield break;
        }
        if (nodeEventType == BoardNodeEventType.None)
        {
            yield break;
        }
        switch (eventAction)
        {
            case NodeEventAction.GiveHealth:
                RunGiveHealth(player, healAmount);
                break;
            case NodeEventAction.Damage:
                player.ApplyDamage(new DamageInstance { damage = damageAmount, details = "Hazard space" });
                break;
            case NodeEventAction.GiveGold:
                player.GiveGold(goldAmount, true);
                break;
            case NodeEventAction.GiveItem:
                if (GameManager.ItemList.enabledItems.Length > 0)
                {
                    System.Random rand = new System.Random(seed);
                    player.GiveItem((byte)rand.Next(0, GameManager.ItemList.enabledItems.Length));
                }
                break;
            case NodeEventAction.Reaper:
                player.ApplyDamage(new DamageInstance { damage = player.LocalHealth, details = "Reaper space" });
                break;
        }
        yield return new WaitForSeconds(0.5f);
    }

    #endregion

    #region Custom spaces

    /// <summary>
    /// Rebuilds the custom space object from the board's custom space prefab at
    /// modCustomNodePrefabIndex.
    /// </summary>
    public void UpdateCustomSpace()
    {
        if (m_customSpaceObject != null)
        {
            Destroy(m_customSpaceObject);
            m_customSpaceObject = null;
        }
        if (CurrentNodeType != BoardNodeType.Custom || WorkshopController.CurrentActiveMod == null)
        {
            return;
        }
        BoardModSettings settings = WorkshopController.CurrentActiveMod.GetModSettings() as BoardModSettings;
        if (settings == null)
        {
            return;
        }
        PummelPrefab[] prefabs = settings.CustomSpaceSettings.CustomSpacePrefabs;
        if (modCustomNodePrefabIndex < 0 || modCustomNodePrefabIndex >= prefabs.Length || prefabs[modCustomNodePrefabIndex] == null)
        {
            return;
        }
        m_customSpaceObject = Instantiate(prefabs[modCustomNodePrefabIndex].PrefabObject, transform);
        m_customSpaceObject.transform.localPosition = Vector3.zero;
        m_customSpaceObject.transform.localRotation = Quaternion.identity;
    }

    #endregion

    #region Alignment

    /// <summary>
    /// Moves the object down onto the ground under it and tilts it to the ground.
    /// </summary>
    public static void AlignSquare(GameObject gameObject)
    {
        Vector3 position = gameObject.transform.position;
        Quaternion rotation = gameObject.transform.rotation;
        AlignSquare(ref position, ref rotation);
        ModTransform modTransform = gameObject.GetComponent<ModTransform>();
        if (modTransform != null)
        {
            modTransform.SetTRS(position, rotation.eulerAngles, gameObject.transform.localScale, false);
        }
        else
        {
            gameObject.transform.SetPositionAndRotation(position, rotation);
        }
    }

    /// <summary>
    /// Casts down from above the position; on a hit the position goes to the hit point and the
    /// rotation is tilted so that up matches the ground's normal, keeping its heading.
    /// </summary>
    public static void AlignSquare(ref Vector3 position, ref Quaternion rotation)
    {
        RaycastHit hit;
        if (Physics.Raycast(position + Vector3.up * 10f, Vector3.down, out hit, 100f))
        {
            position = hit.point;
            rotation = Quaternion.FromToRotation(rotation * Vector3.up, hit.normal) * rotation;
        }
    }

    #endregion
}

using LlockhamIndustries.Decals;
using LlockhamIndustries.ExtensionMethods;
using ModSystem.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// Extended variant of BoardSpace to allow more control over a space's purpose.
/// </summary>
[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.modwiki.example/wiki/Board_Space_Component")]
[ModSerialized(typeof(BoardNode), "Board Space", "\uF312", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Yellow, "Gameplay", PummelModTypeFlags.Map, false)]
[ModCustomInspector(typeof(ModBoardSpaceInspector))]
[ModCustomGizmo(typeof(ModBoardSpaceGizmo), true, true)]
public class ModBoardSpace : ModBehaviour, IEventReceiver, INetID
{
    /// <summary>
    /// Stores the gameobjects witht the attached projection renderer. Gets cloned to create new objects and are set up with the correct lines.
    /// </summary>
    private static GameObject linePrefab;
    /// <summary>
    /// Stores the gameobject with the attached projection renderer for the connector arrow.
    /// </summary>
    private static GameObject arrowPrefab;

    /// <summary>
    /// Counts the frames since the rotation of the node was last updated.
    /// </summary>
    private int m_curFrameCount;

    /// <summary>
    /// Stores the board node connected. This will have it's transform values updated and the connection variables.
    /// </summary>
    private BoardNode m_boardNode
    {
        // The wrapped component is stored in the base class's Component slot; this property only
        // casts it back.
        set { this.Component = value; }
        get { return (BoardNode)this.Component; }
    }

    /// <summary>
    /// Gets the mod board space's BoardNode component.
    /// </summary>
    /// <returns></returns>
    public BoardNode GetBoardNode()
    {
        return m_boardNode;
    }

    /// <summary>
    /// A call received by an object after being duplicated. Sets up the components.
    /// </summary>
    private void OnPostDuplicate()
    {
        SetupComponents();
    }

    /// <summary>
    /// Stores the Mod Event. This allows more advanced usage. 
    /// </summary>
    private ModBoardSpaceEvent m_event;
    private ModBoardSpaceEvent BoardSpaceEvent
    {
        get
        {
            // Looked up lazily from children and cached; stays null and is searched again on every
            // call until a ModBoardSpaceEvent child exists.
            if (m_event == null) m_event = GetComponentInChildren<ModBoardSpaceEvent>();
            return m_event;
        }
    }

    /// <summary>
    /// Checks if the mod board space has a ModBoardSpaceEvent component.
    /// Used to validate generated actions.
    /// </summary>
    /// <returns></returns>
    public bool HasBoardSpaceEvent()
    {
        return BoardSpaceEvent != null;
    }

    /// <summary>
    /// Returns whether the logic in the given Mod Logic trigger are being runned.
    /// </summary>
    /// <param name="i">Trigger index</param>
    /// <returns></returns>
    public bool IsRunningActionsForTriggerAtIndex(int i)
    {
        // The cast truncates: indexes above 65535 wrap. An unknown index makes the lookup return
        // null, so this line throws.
        return GetTriggerWithIndex((ushort)i).IsRunningActions;
    }

    /// <summary>
    /// Returns whether the logic in the OnPassTrigger is currently executing logic (including astetics like camera movements).
    /// </summary>
    /// <returns></returns>
    public bool IsRunningOnPassActions()
    {
        // Reads the cached field directly rather than BoardSpaceEvent, so it only works after
        // something has already triggered the lazy lookup.
        return m_event.OnPassTrigger.IsRunningActions;
    }

    /// <summary>
    /// Returns whether the logic in the OnEnterTrigger is currently executing logic (including astetics like camera movements).
    /// </summary>
    /// <returns></returns>
    public bool IsRunningOnEnterActions()
    {
        return m_event.OnEnterTrigger.IsRunningActions;
    }
    protected override void Awake()
    {
        // The prefabs are static and shared by every space, so only the first Awake pays for the
        // blocking load.
        if (linePrefab == null) 
        {
            AsyncOperationHandle<GameObject> lineGameObjectHandle = Addressables.LoadAssetAsync<GameObject>("Prefabs/ModBoardProjectionLine");
            // WaitForCompletion blocks the main thread until the Addressables load finishes.
            linePrefab = lineGameObjectHandle.WaitForCompletion();
        }
        if (arrowPrefab == null)
        {
            AsyncOperationHandle<GameObject> arrowGameObjectHandle = Addressables.LoadAssetAsync<GameObject>("Prefabs/ModBoardProjectionArrow");
            arrowPrefab = arrowGameObjectHandle.WaitForCompletion();
        }
        // Registered before base.Awake so UpdateAllSpaces can reach this space; OnDestroy removes
        // it again.
        m_spaces.Add(this);
        base.Awake();
    }
    /// <summary>
    /// Sets up variables in the ModBoardSpace.
    /// </summary>
    public override void SetupComponents()
    {
        m_boardNode = gameObject.GetOrAddBehaviour<BoardNode>(GetIndex, !enabled);
        // Writing the type to Pathing and back runs the baseNodeType setter twice, refreshing the
        // node's current type and clickable collider.
        BoardNodeType stored = baseNodeType;
        baseNodeType = BoardNodeType.Pathing;
        baseNodeType = stored;

        // Connections start empty here; existing line objects are dropped so RefreshLineObjects
        // rebuilds them from scratch.
        m_boardNode.nodeConnections = new BoardNodeConnection[0];
        m_boardNode.modBoardSpace = this;
        m_lineGameObjects.Clear();
        var lines = GetComponentsInChildren<ProjectionRenderer>();
        foreach (var line in lines)
        {
            // Destroy is deferred to the end of the frame, so these objects still exist until
            // then.
            Destroy(line.gameObject);
        }
        if (IsPlayMode)
        {
            // Network IDs are only needed in play mode.
            m_netID = gameObject.GetOrAddNetworkID(this, !enabled);
        }

        base.SetupComponents(ModClickableColliderType.Mesh);
    }

    public override void OnBeforeSerialize()
    {
        base.OnBeforeSerialize();
        // The index only advances when nothing is removed, because DeleteElement shifts the next
        // element into slot i.
        for (int i = 0; i < m_boardNode.nodeConnections.Length;)
        {
            // Connections to deleted nodes, or to nodes under the undo system's deleted root, are
            // stripped so they are not serialized.
            if (m_boardNode.nodeConnections[i].node == null || m_boardNode.nodeConnections[i].node.gameObject == null || m_boardNode.nodeConnections[i].node.transform.root == EditorUndo.GetDeletedRoot())
            {
                m_boardNode.nodeConnections = (BoardNodeConnection[])m_boardNode.nodeConnections.DeleteElement(i, typeof(BoardNodeConnection));
            }
            else
            {
                i++;
            }
        }
    }
    public override void OnAfterDeserialize()
    {
        base.OnAfterDeserialize();
        // Event actions are derived from the node type only in play mode; editor data is left as
        // authored.
        if (!IsPlayMode) return;
        if (m_boardNode.CurrentNodeType == BoardNodeType.Custom)
        {
            m_boardNode.nodeEventType = BoardNodeEventType.Custom;
        }
        else
        {
            // Types with no case here leave the node's event settings untouched.
            switch (m_boardNode.CurrentNodeType)
            {
                case BoardNodeType.Heal:
                    m_boardNode.eventAction = NodeEventAction.GiveHealth;
                    break;
                case BoardNodeType.Hazard:
                    m_boardNode.eventAction = NodeEventAction.Damage;
                    break;
                case BoardNodeType.Gold:
                    m_boardNode.eventAction = NodeEventAction.GiveGold;
                    break;
                case BoardNodeType.Item:
                    m_boardNode.eventAction = NodeEventAction.GiveItem;
                    break;
                case BoardNodeType.Recruit:
                    m_boardNode.eventAction = NodeEventAction.Reaper;
                    break;
                case BoardNodeType.Pathing:
                case BoardNodeType.Start:
                case BoardNodeType.Graveyard:
                    m_boardNode.nodeEventType = BoardNodeEventType.None;
                    break;
            }
        }
    }

    public override void OnFinishedLoadPostPrefabInstantiate()
    {
        base.OnFinishedLoadPostPrefabInstantiate();
        // The type round-trip has to come before BasicSetup so unserialized properties are set
        // when the triggers and lines are built.
        ForceUpdateSpace();
        BasicSetup();
    }

    /// <summary>
    /// Does a space update by changing it's type and back. This is done as some of the properties aren't serialized so they don't get set.
    /// </summary>
    public void ForceUpdateSpace()
    {
        // Reads BaseNodeType from the node rather than through the wrapper, but the effect is the
        // same as in SetupComponents.
        BoardNodeType stored = m_boardNode.BaseNodeType;
        baseNodeType = BoardNodeType.Pathing;
        baseNodeType = stored;
    }

    public static void ClearSpaces()
    {
        m_spaces.Clear();
    }

    /// <summary>
    /// A Unity event function that is called every fixed framerate frame.
    /// </summary>
    public void FixedUpdate()
    {
        // In play mode BasicSetup runs once after loading instead of every fixed step.
        if (!IsPlayMode)
        {
            BasicSetup();
        }
    }

    /// <summary>
    /// Sets up the interaction prompt, allowing it to trigger the OnPassTrigger.
    /// </summary>
    private void SetInteractionForPassTrigger()
    {
        if (m_boardNode.CurrentNodeType == BoardNodeType.Custom && HasBoardSpaceEvent() && BoardSpaceEvent.OnPassTrigger.Actions.Length > 0)
        {
            // Trigger index 1 is the pass trigger in GetTriggerWithIndex. A new interaction
            // component is added on each call.
            ModSpaceEventInteraction interaction = gameObject.AddComponent<ModSpaceEventInteraction>();
            interaction.SetTriggerIndex(1);
            m_boardNode.AddInteraction(interaction);
        }
    }

    /// <summary>
    /// Refreshes the line objects. Uses the node connections from the node to setup the line renderer's vectors.
    /// </summary>
    public void RefreshLineObjects()
    {
        // Only enabled forward connections that are not random teleports get a drawn line.
        List<BoardNodeConnection> connections = new List<BoardNodeConnection>(m_boardNode.nodeConnections.Where(c => c.transition != BoardNodeTransition.RandomTeleport && c.connection_type == BoardNodeConnectionDirection.Forward && c.isEnabled));
        for (int i = connections.Count - 1; i >= 0; i--)
        {
            // Iterates backwards so RemoveAt does not skip the next element.
            if (connections[i] == null || connections[i].node == null || !connections[i].node.gameObject.activeInHierarchy)
            {
                connections.RemoveAt(i);
            }
        }
        if (m_lineGameObjects.Count != connections.Count)
        {
            if (connections.Count < m_lineGameObjects.Count)
            {
                // The loop condition re-reads Count, which shrinks each pass, so lines are trimmed
                // from the end until both counts match.
                for (int i = connections.Count; i < m_lineGameObjects.Count;)
                {
                    Destroy(m_lineGameObjects[m_lineGameObjects.Count - 1].lineObject);
                    if (m_lineGameObjects[m_lineGameObjects.Count - 1].arrowObject != null)
                    {
                        Destroy(m_lineGameObjects[m_lineGameObjects.Count - 1].arrowObject);
                    }
                    m_lineGameObjects.RemoveAt(m_lineGameObjects.Count - 1);
                }
            }
            for (int i = m_lineGameObjects.Count; i < connections.Count; i++)
            {
                // The arrow is always null here, so the arrow branch below never runs for lines
                // created in this method.
                GameObject goActorsArroGO = null;
                GameObject goActorLine = Instantiate(linePrefab, transform);
                m_lineGameObjects.Add(new LineObject(goActorLine, goActorsArroGO, goActorLine.GetComponent<ProjectionRenderer>()));
            }
        }
        for (int i = 0; i < m_lineGameObjects.Count; i++)
        {
            float frontOffset = 0f;
            // The line sits at the midpoint and is scaled to the full distance; for nodes 4 units
            // apart it is centred 2 units away and 4 long.
            Vector3 pos = (m_boardNode.NodePosition + connections[i].node.NodePosition) / 2;
            Vector3 nextSpacePos = m_boardNode.NodePosition - connections[i].node.NodePosition;
            // LookRotation throws a zero-vector warning when both nodes share a position.
            Quaternion rot = Quaternion.LookRotation(m_boardNode.NodePosition - connections[i].node.NodePosition) * Quaternion.Euler(90f, 0f, 0f);
            Vector3 lineScale = Vector3.one;
            float lineLength = nextSpacePos.magnitude - frontOffset;
            lineScale = new Vector3(linePrefab.transform.localScale.x, lineLength, 3f);
            if (m_lineGameObjects[i].arrowObject != null)
            {
                const float maxArrowLength = 0.65f;
                // Arrows shrink proportionally only on short lines: a 0.3 line gives a modifier of
                // about 0.46 and a 0.3 long arrow.
                float arrowLengthModifier = Mathf.Min(maxArrowLength, lineLength) / maxArrowLength;
                float arrowLength = maxArrowLength * arrowLengthModifier;
                Vector3 arrowScale = new Vector3(maxArrowLength * arrowLengthModifier, arrowLength, 3f);
                Vector3 fromStartVector = (connections[i].node.NodePosition - m_boardNode.NodePosition).normalized;
                Vector3 arrowPos = connections[i].node.NodePosition - ((frontOffset + 0.15f + arrowLength) / 2) * fromStartVector;
                m_lineGameObjects[i].arrowObject.transform.SetPositionAndRotation(arrowPos, rot);
                m_lineGameObjects[i].arrowObject.transform.localScale = arrowScale;
                Vector3 lineEnd = arrowPos - fromStartVector * (arrowLength / 2f);
                pos = (m_boardNode.NodePosition + fromStartVector * (frontOffset / 2) + lineEnd) / 2;
                // The line is shortened to end at the arrow's back edge, with 0.035 of overlap so
                // no gap shows.
                lineScale.y = (m_boardNode.NodePosition - lineEnd).magnitude - frontOffset / 2 + 0.035f;
            }
            m_lineGameObjects[i].lineObject.transform.SetPositionAndRotation(pos, rot);
            m_lineGameObjects[i].lineObject.transform.localScale = lineScale;
            // Tiling follows the line length so the pattern repeats instead of stretching.
            m_lineGameObjects[i].lineRenderer.Tiling = new Vector2(1f, lineScale.y);
            m_lineGameObjects[i].lineRenderer.UpdateProperties();
        }
    }

    /// <summary>
    /// Updates the space and the line objects.
    /// </summary>
    private void BasicSetup()
    {
        if (IsPlayMode && HasBoardSpaceEvent())
        {
            BoardSpaceEvent.SetupTriggers(this);
            SetInteractionForPassTrigger();
        }
        for (int i = 0; i < m_boardNode.nodeConnections.Length; i++)
        {
            if (m_boardNode.nodeConnections[i] == null)
            {
                // i-- offsets the following i++, so the element shifted into slot i is checked
                // too.
                m_boardNode.nodeConnections = m_boardNode.nodeConnections.RemoveAt(i);
                i--;
            }
        }
        int backCount = m_boardNode.nodeConnections.Count(t => t.connection_type == BoardNodeConnectionDirection.Back || t.connection_type == BoardNodeConnectionDirection.Both);
        int fwdCount = m_boardNode.nodeConnections.Count(t => t.connection_type == BoardNodeConnectionDirection.Forward || t.connection_type == BoardNodeConnectionDirection.Both);
        // Counts only forward-capable connections; backCount is computed but not used here.
        m_extraDetailsText = $"({ m_boardNode.BaseNodeType } Space)";
        if (fwdCount == 0)
        {
            m_extraDetailsText += " | Dead-end!";
        }
        if (!CustomGoalSpawn)
        {
            ++m_curFrameCount;
            // The rotation is recalculated once every m_frameInterval calls (15) rather than every
            // call.
            if (m_curFrameCount == m_frameInterval)
            {
                m_curFrameCount = 0;
                m_boardNode.CalculateRotation();
            }
        }
        if (IsPlayMode)
        {
            foreach (var connection in m_boardNode.nodeConnections)
            {
                // In play mode, connections and spaces flagged as disabled on start are switched
                // off. Start spaces are never disabled.
                if (connection.disabledOnStart)
                {
                    connection.isEnabled = false;
                }
            }
            if (m_boardNode.BaseNodeType != BoardNodeType.Start && m_boardNode.DisabledOnStart)
            {
                m_boardNode.EnabledState = false;
            }
        }
        RefreshLineObjects();
    }

    /// <summary>
    /// The line objects drawn for the connections of this space.
    /// </summary>
    private List<LineObject> m_lineGameObjects = new List<LineObject>();


    /// <summary>
    /// Stores a line object with the objects and line renderer.
    /// </summary>
    private struct LineObject
    {
        /// <summary>
        /// The main line object.
        /// </summary>
        public GameObject lineObject;

        /// <summary>
        /// The arrow for the direction for going from one node to another.
        /// </summary>
        public GameObject arrowObject;

        /// <summary>
        /// The line renderer outputting the line and arrow.
        /// </summary>
        public ProjectionRenderer lineRenderer;

        public LineObject(GameObject lineObject, GameObject arrowObject, ProjectionRenderer renderer)
        {
            this.lineObject = lineObject;
            this.arrowObject = arrowObject;
            lineRenderer = renderer;
        }
    }

    /// <summary>
    /// The frame interval it updates the rotation of the node.
    /// </summary>
    int m_frameInterval = 15;

    protected override void OnDisable()
    {
        base.OnDisable();
        // Connections are only hidden when the object itself is inactive or has been moved under
        // the undo system's deleted-object parent.
        if (gameObject.activeSelf && transform.parent.name != "UndoDeletedObjects") return;
        if (EditorSystem.Instance != null && EditorSystem.Instance.State == EditorState.Editing)
        {
            List<BoardNode> nodesHidden = new List<BoardNode>();
            foreach (var connection in m_boardNode.nodeConnections)
            {
                // Every connection is kept so OnEnable can restore it, but each neighbour is
                // disconnected only once.
                m_hiddenConnections.Add(connection);
                if (!nodesHidden.Contains(connection.node))
                {
                    nodesHidden.Add(connection.node);
                }
            }
            foreach (var node in nodesHidden)
            {
                m_boardNode.DisconnectFrom(node);
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (EditorSystem.Instance != null && EditorSystem.Instance.State == EditorState.Editing)
        {
            int count = m_hiddenConnections.Count;
            // i counts the attempts and j the slot being checked. A restored connection is removed
            // from the list, so j stays on the same index for the next element.
            for (int i = 0, j = 0; i < count; i++)
            {
                BoardNodeConnection connection = m_hiddenConnections[j];
                // Connections whose node is still missing or disabled stay in the list for a later
                // enable.
                if (connection.node != null && connection.node.isActiveAndEnabled)
                {
                    m_boardNode.ConnectTo(connection.node, connection.connection_type, connection.transition);
                    m_hiddenConnections.Remove(connection);
                }
                else
                {
                    j++;
                }
            }
        }
    }

    /// <summary>
    /// List of connections hidden from the current configuration. These mostly stem from the space being hidden.
    /// </summary>
    private List<BoardNodeConnection> m_hiddenConnections = new List<BoardNodeConnection>();


    /// <summary>
    /// Called when the behaviour is destroyed. Removes the space from the stored spaces.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        m_spaces.Remove(this);
    }

    /// <summary>
    /// Stores the modded board spaces added when an object is enabled. Allows forcing a board update.
    /// </summary>
    private static List<ModBoardSpace> m_spaces = new List<ModBoardSpace>();

    /// <summary>
    /// Forces all  modded board spaces to update.
    /// </summary>
    public static void UpdateAllSpaces()
    {
        foreach (ModBoardSpace space in m_spaces)
        {
            if (space == null) continue;
            space.ForceUpdateSpace();
        }
    }
    public IEnumerator DoEventForTrigger(int triggerIndex, BoardPlayer _player, int seed)
    {
        if (!HasBoardSpaceEvent())
        {
            yield break;
        }

        ModEvent modEvent = new ModEvent()
        {
            Source = _player.m_modBoardPlayer,
            Receiver = this,
            Seed = seed,
            EventType = ModEventType.None,
        };

        // The event runs and is relayed first, then the coroutine waits for the trigger's
        // execution time before marking the land event as done.
        GameManager.Board.ExecuteTriggerAndRelayEvent((ushort)triggerIndex, modEvent);
        float executionTime = GetTriggerWithIndex((ushort)triggerIndex).GetExecutionTime(modEvent);
        yield return new WaitForSeconds(executionTime);
        // Only the enter trigger sets the flag; the pass trigger and extra triggers do not.
        if (GetTriggerWithIndex((ushort)triggerIndex) == BoardSpaceEvent.OnEnterTrigger)
        { 
            _player.HasRunModdedOnLandEventThisTurn = true;
        }
    }

    public void OnEvent(ModEvent eventInfo)
    {
        // Every incoming event runs trigger 0, the enter trigger.
        GameManager.Board.ExecuteTriggerAndRelayEvent(0, eventInfo);
    }

    public void OnExecuteTrigger(ModEvent modEvent, ushort triggerIndex)
    {
        if (HasBoardSpaceEvent())
        {
            GetTriggerWithIndex(triggerIndex).RunActionsLocal(modEvent);
        }
    }
    public void OnExecuteAction(ModEvent modEvent, ushort triggerIndex, ushort actionIndex)
    {
        GetTriggerWithIndex(triggerIndex).QueueActionLocal(modEvent, actionIndex);
    }
    
    private readonly List<ModLogicTrigger> m_additionalRegisteredTriggers = new List<ModLogicTrigger>();
    private ushort m_lastAdditionalTriggerIndex = byte.MaxValue;
    public ushort RegisterAdditionalTrigger(ModLogicTrigger trigger)
    {
        m_additionalRegisteredTriggers.Add(trigger);
        // Extra triggers are numbered from 256 up, keeping clear of the fixed indexes 0 and 1.
        // Indexes come from a counter that only grows, so unregistering never frees a number for
        // reuse.
        return ++m_lastAdditionalTriggerIndex;
    }
    public void UnregisterAdditionalTrigger(ModLogicTrigger trigger)
    {
        m_additionalRegisteredTriggers.Remove(trigger);
    }

    private ModLogicTrigger GetTriggerWithIndex(ushort triggerIndex)
    {
        // 0 and 1 are fixed to enter and pass. Anything else is looked up by each trigger's
        // LocalTriggerIndex, and an unknown index logs an error and returns null.
        switch (triggerIndex)
        {
            case 0:
                return BoardSpaceEvent.OnEnterTrigger;
            case 1:
                return BoardSpaceEvent.OnPassTrigger;
        }
        
        foreach (var trigger in m_additionalRegisteredTriggers)
        {
            if (trigger.LocalTriggerIndex == triggerIndex)
            {
                return trigger;
            }
        }

        Debug.LogError($"Failed to find trigger with index {triggerIndex}");
        return null;
    }

    #region INet
    public int GetNetID()
    {
        return m_netID.ID;
    }
    /// <summary>
    /// The net ID of the component.
    /// </summary>
    private NetworkID m_netID;
    #endregion

    #region Inspector-Tweaked Serialized Variables

    /// <summary>
    /// The base purpose of this board space. Can be transformed using BoardNode.m_baseNodeType.
    /// </summary>
    public BoardNodeType baseNodeType {
        get { return m_boardNode.BaseNodeType; }
        set
        {
            m_boardNode.BaseNodeType = value;
            m_boardNode.CurrentNodeType = value;
            // A graveyard space keeps only forward connections. Back and both-way links are also
            // stripped from the neighbour's side, so neither node points at the other.
            if (value == BoardNodeType.Graveyard)
            {
                for (int i = 0; i < m_boardNode.nodeConnections.Length;)
                {
                    BoardNodeConnection boardNodeConnection = m_boardNode.nodeConnections[i];
                    if (boardNodeConnection.connection_type != BoardNodeConnectionDirection.Forward)
                    {
                        BoardNode node = boardNodeConnection.node;
                        // j only advances when nothing was deleted, because deletion shifts
                        // elements down.
                        for (int j = 0; j < node.nodeConnections.Length;)
                        {
                            if (node.nodeConnections[j].node == m_boardNode)
                            {
                                node.nodeConnections = (BoardNodeConnection[])node.nodeConnections.DeleteElement(j, typeof(BoardNodeConnection));
                            }
                            else j++;
                        }
                        m_boardNode.nodeConnections = (BoardNodeConnection[])m_boardNode.nodeConnections.DeleteElement(i, typeof(BoardNodeConnection));
                    }
                    else i++;
                }
            }
            // Every type change refreshes the clickable mesh collider.
            UpdateClickableCollider(ModClickableColliderType.Mesh);
        }
    }

    /// <summary>
    /// The event that gets triggered. Nothing will trigger if set to none.
    /// </summary>
    public BoardNodeEventType nodeEventType { get => m_boardNode.nodeEventType; set => m_boardNode.nodeEventType = value; }

    /// <summary>
    /// The event action triggered. The event type has to be OnEnter and the event type is not none for this to do anything.
    /// </summary>
    public NodeEventAction nodeEventAction { get => m_boardNode.eventAction; set => m_boardNode.eventAction = value; }


    /// <summary>
    /// Whether this space has an interaction prompt.
    /// </summary>
    public bool hasInteraction
    {
        get => m_boardNode.hasInteraction;
        set
        {
            // Both flags are only written when the value actually changes.
            if (m_boardNode.hasInteraction != value)
            {
                m_boardNode.hasInteraction = value;
                m_boardNode.CurHasInteraction = value;
            }
        }
    }

    /// <summary>
    /// Whether a space gets counted when spawning a goal. Used as a check to ensure valid spaces are included.
    /// </summary>
    public bool CustomGoalSpawn { get; set; } = false;

    /// <summary>
    /// Whether a space gets disabled from spawning goals. Requires CustomGoalSpawn to be enabled to work.
    /// </summary>
    public bool BlockGoalSpawn {

        get => m_boardNode.blockGoalSpawn; set => m_boardNode.blockGoalSpawn = value; }

    /// <summary>
    /// The rotation the goal gets spawned at.
    /// </summary>
    public float SpawnRotation { get => m_boardNode.yRotation; set => m_boardNode.yRotation = value; }

    /// <summary>
    /// The distance from the space the goal spawns. Requires CustomGoalSpawn to be enabled to work.
    /// </summary>
    public new float SpawnDistance
    { get => m_boardNode.dist; set => m_boardNode.dist = value; }

    /// <summary>
    /// Whether the movement steps are consumed on this space.
    /// </summary>
    public bool ConsumeStepOnPass { get => m_boardNode.ConsumeStepOnPass; set => m_boardNode.ConsumeStepOnPass = value; }

    /// <summary>
    /// Whether the rocket is destroyed when passing over the space.
    /// </summary>
    public bool StopRocket { get => m_boardNode.StopRocket; set => m_boardNode.StopRocket = value; }

    /// <summary>
    /// Whether the board space will be disabled on awake.
    /// </summary>
    public bool DisabledOnStart { get => m_boardNode.DisabledOnStart; set => m_boardNode.DisabledOnStart = value; }

    /// <summary>
    /// Gets and sets the current custom prefab the ModBoardSpace object is using.
    /// </summary>
    public int ModCustomBoardSpace
    {
        get => m_boardNode.modCustomNodePrefabIndex;
        set
        {
            m_boardNode.modCustomNodePrefabIndex = value;
            // The custom prefab is only rebuilt when the index differs from the one already
            // applied.
            if (m_boardNode.modCustomNodePrefabIndex != m_boardNode.CurrentModCustomNodePrefabIndex)
            {
                m_boardNode.UpdateCustomSpace();
                m_boardNode.CurrentModCustomNodePrefabIndex = m_boardNode.modCustomNodePrefabIndex;
            }
        }
    }

    public BoardNodeConnection[] nodeConnections
    {
        get => m_boardNode.nodeConnections;
        set => m_boardNode.nodeConnections = value;
    }
    #endregion
}

/*
 * Enables, disables or toggles individual outgoing connections of board spaces. The inspector
 * builds one ConnectionMapping per forward or two-way connection of each targeted board node
 * through GetMapping and stores the operation picked for it. At run time Execute first stores the
 * event's random generator, then ExecuteOnTarget applies each mapped operation, enables one random
 * forward connection when none of the mapped ones remain enabled, and asks the board space to
 * redraw its lines.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    [ModWikiPageURL("https://workshop.modwiki.example/wiki/Set_Connection_Active_Action")]
    [ModActionMeta("Set Connection Active", IconType.CodeBranch, IconColor.White, "Set the active state of an board space connection.",
        ActionCategory.BoardLogic, PummelModTypeFlags.Map, additionalActionUsageFlags: AdditionalActionUsageFlags.BoardSpaceOnly)]
    public class SetConnectionActiveAction : TargetAction
    {
        // Overrides
        public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

        // Variables
        [SerializeField]
        private List<ConnectionMapping> m_connectionMappings = new List<ConnectionMapping>();
        /// <summary>
        /// Not serialized; Execute sets it from the event before delegating to base.Execute, and
        /// the fallback pick in ExecuteOnTarget calls Next on it.
        /// </summary>
        private System.Random m_rand;

        // Methods
        public SetConnectionActiveAction() : base(ModActionType.SetConnectionActive) 
        {
            TargetFlags = ModActionTargets.Advanced;
        }
        public override YieldInstruction Execute(ModEvent modEvent)
        {
            m_rand = modEvent.GetActionRandomness();
            return base.Execute(modEvent);
        }
        protected override void ExecuteOnTarget(Component component)
		{
			List<BoardNodeConnection> forwardConnections = new List<BoardNodeConnection>();
            if(component == null)
            {
                Debug.LogWarning("The Target of Set Connection Active Action has not been set.");
                return;
            }

            if(component is BoardNode)
            {
                BoardNode node = component as BoardNode;
                bool anyValidConnectionsArePresent = false;
                //Update specified connections
                for (int i = 0; i < node.nodeConnections.Length; i++)
                {
                    var connection = node.nodeConnections[i];

                    // The lookup matches this node as origin and the connection's node as
                    // destination; a connection with no mapping keeps its current state.
                    var mapping = m_connectionMappings.Find((t) => t.IsConnection(node, connection.node));
                    if(mapping != null)
                    {
                        SetNewState(connection, mapping.GetOperation());
                        // Only mapped connections feed this flag, so an enabled but unmapped
                        // connection does not prevent the fallback below.
                        anyValidConnectionsArePresent = anyValidConnectionsArePresent || connection.isEnabled;
                    }
                }

                // With no mapped connection left enabled, one Forward or Both connection is chosen
                // by m_rand.Next(0, Count), whose upper bound is exclusive: three candidates give
                // index 0, 1 or 2. Other connections stay as they are, and a node with no such
                // connection gets nothing enabled.
                if(!anyValidConnectionsArePresent)
                {
                    //Hard reset, find new connection
                    forwardConnections.Clear();
                    foreach (var connection in node.nodeConnections)
                    {
                        if(connection.connection_type == BoardNodeConnectionDirection.Forward  || connection.connection_type == BoardNodeConnectionDirection.Both) 
                        {
                            forwardConnections.Add(connection);
                        }
                    }

                    if(forwardConnections.Count > 0)
                    {
                        forwardConnections[m_rand.Next(0, forwardConnections.Count)].isEnabled = true;
                    }
                }


                Debug.Log($"<color=lime>Finished updating board space connections</color>");
                // Runs after all state changes so the drawn lines match the final connection
                // states; non-BoardNode targets never reach it.
                node.modBoardSpace.RefreshLineObjects();
            }
        }
        /// <summary>
        /// An unrecognised operation leaves the connection unchanged.
        /// </summary>
        private void SetNewState (BoardNodeConnection connection, ConnectionSetActiveOperation newState)
        {
            switch(newState)
            {
                case ConnectionSetActiveOperation.Enable:
                    connection.isEnabled = true;
                    break;
                case ConnectionSetActiveOperation.Disable:
                    connection.isEnabled = false;
                    break;
                case ConnectionSetActiveOperation.Toggle:
                    connection.isEnabled = !connection.isEnabled;
                    break;
            }
        }
        public override void DrawInspector()
        {
            base.DrawInspector();

            // Mappings are created here as a side effect of drawing, for forward and two-way
            // connections only, so a backward-only connection never gets a row or a mapping.
            for(int i = 0; i < Targets.Length; i ++)
            {
                if(Targets[i] is BoardNode)
                {
                    BoardNode node = Targets[i] as BoardNode;
                    ImGui.Text($"Connections for board space: {node.name}");

                    for(int j = 0; j < node.nodeConnections.Length; j ++)
                    {
                        BoardNodeConnection connection = node.nodeConnections[j];
                        // This Indent is matched by the Unindent at the end of the same iteration,
                        // so each row returns to the board space's level.
                        ImGui.Indent(16f);

                        if(connection.connection_type == BoardNodeConnectionDirection.Forward || connection.connection_type == BoardNodeConnectionDirection.Both)
                        {
                            ImGui.Text($"{node.name} -> {connection.node.name}");

                            ConnectionMapping mapping = GetMapping(node, connection.node);
                            ConnectionSetActiveOperation newState = mapping.GetOperation();

                            ImGui.Indent(16f);
                            // The i and j suffix keeps ImGui widget IDs unique across several
                            // board spaces and connections that share one label.
                            newState = (ConnectionSetActiveOperation)ModEditorGui.InputEnum($"State##{i}_{j}", typeof(ConnectionSetActiveOperation), (int)newState, false);
                            ImGui.Unindent(16f);

                            // The value is written back on every draw, changed or not.
                            mapping.SetOperation(newState);
                            ImGui.Separator();
                        }

                        ImGui.Unindent(16f);
                    }

                    ImGui.Separator();
                }
            }
        }

        /// <summary>
        /// Linear search over the list; when nothing matches, a new mapping is created, added and
        /// returned, so repeated calls for the same pair reuse it and the list only grows.
        /// </summary>
        private ConnectionMapping GetMapping(BoardNode originNode, BoardNode destNode)
        {
            foreach(var mapping in m_connectionMappings)
            {
                if(mapping.IsConnection(originNode, destNode))
                {
                    return mapping;
                }
            }

            var newMapping = new ConnectionMapping(new ModAssetReference<BoardNode>(originNode), new ModAssetReference<BoardNode>(destNode));
            m_connectionMappings.Add(newMapping);
            return newMapping;
        }

        protected override string GetAdvancedTargetLabel()
        {
            return $"Board spaces to enable/disable/toggle connections on.";
        }

        protected override System.Type GetAcceptedTargetType()
        {
            return typeof(BoardNode[]);
        }
        /// <summary>
        /// Returns three flags to the base TargetAction; the first two are set here.
        /// </summary>
        protected override bool[] GetHideFlags()
        {
            return new bool[] { true, true, false };
        }
    }
}

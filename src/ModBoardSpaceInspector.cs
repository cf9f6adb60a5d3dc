/*
 * Draws the editor inspector for one board space: its type, whether the goal may spawn there,
 * landing and rocket rules, start-disabled state, and the settings of each outgoing connection.
 * The ModBoardSpace holds the edited values, while its BoardNode is asked which options apply, so
 * what shows depends on both. Transition and start-disabled edits on a connection are copied onto
 * the matching back connection of the target node, so both directions of a link stay the same.
 * GetGoalBlockedReasons builds the text shown when the goal cannot be placed on the space.
 */
using System;
using System.Linq;
using ImGuiNET;
using UnityEngine;

public class ModBoardSpaceInspector : ModInspector
{
    /// <summary>
    /// Pathing is hidden from the type dropdown through this list, so a space cannot be switched to
    /// Pathing here; spaces whose node is already Pathing are still handled further down.
    /// </summary>
    private static readonly int[] ignoreList =
    {
        (int)BoardNodeType.Pathing
    };

    /// <summary>
    /// A subset of BoardNodeTransition offered in the dropdown. Each member takes the same
    /// underlying value as its counterpart, so the casts between the two enums below keep the
    /// meaning.
    /// </summary>
    public enum ModExposedBoardNodeTransitions
    {
        Walk = BoardNodeTransition.Walking,
        Teleport = BoardNodeTransition.Teleport,
        Jump = BoardNodeTransition.Jumping,
    }

    public void OnInspector(ModReflectedType component)
    {
        ModBoardSpace modBoardSpace = (ModBoardSpace)component.GetTarget();
        BoardNode spaceNode = modBoardSpace.GetBoardNode();
        // The cast expects the current mod's settings to be BoardModSettings; any other settings
        // type makes it throw.
        BoardModSettings settings = (BoardModSettings)EditorSystem.Instance.CurrentMod.GetModSettings();

        modBoardSpace.baseNodeType = (BoardNodeType)ModEditorGui.InputEnum("Type", typeof(BoardNodeType), (int)modBoardSpace.baseNodeType, true, ignoreList);
        if(modBoardSpace.baseNodeType == BoardNodeType.Custom)
        {
            ImGui.Indent(16);
            string[] options = settings.GetSpaceNames();
            ModEditorGui.HelpMarker("Custom board spaces are prefabs you create to use as board spaces.\nThey must be added to the \uf013 Board Settings before they will show up here.");
            modBoardSpace.ModCustomBoardSpace = ModEditorGui.InputCombo("Custom Space Prefab", options, modBoardSpace.ModCustomBoardSpace);
            ImGui.Unindent(16);
        }

        if (spaceNode.CanNaturallySupportGoalSpawn())
        {
            ModEditorGui.HelpMarker("Allow the goal chest and weapons cache to be spawned at this board space during a game.");
            // The stored flag blocks the goal while the checkbox shows support, so the value is
            // negated going in and coming out: ticking the box sets BlockGoalSpawn to false.
            modBoardSpace.BlockGoalSpawn = !ModEditorGui.InputBool("Supports Goal", !modBoardSpace.BlockGoalSpawn);

            // The custom position options need CanSupportGoalSpawnBasic as well as the outer
            // check, and the spawn values are kept but hidden while CustomGoalSpawn is off.
            if(spaceNode.CanSupportGoalSpawnBasic())
            {
                ModEditorGui.HelpMarker("Set a custom rotation and distance for the trophy chest or weapon cache to spawn at for this board space.");
                modBoardSpace.CustomGoalSpawn = ModEditorGui.InputBool("Custom Goal Position", modBoardSpace.CustomGoalSpawn);
                if (modBoardSpace.CustomGoalSpawn)
                {
                    ImGui.Indent(16);
                    // The slider bounds keep rotation within 0 to 360 and distance within 0 to 4.
                    modBoardSpace.SpawnRotation = ModEditorGui.InputSliderFloat("Spawn Rotation", modBoardSpace.SpawnRotation, 0.0f, 360.0f);
                    modBoardSpace.SpawnDistance = ModEditorGui.InputSliderFloat("Spawn Distance", modBoardSpace.SpawnDistance, 0.0f, 4.0f);
                    ImGui.Unindent(16);
                }
            }
        }
        else
        {
            ModEditorGui.HelpMarker("Cannot support the goal for the following reason(s):" + GetGoalBlockedReasons(spaceNode));
            // A fixed false checkbox whose return value is ignored, so BlockGoalSpawn keeps
            // whatever value it already had.
            ModEditorGui.InputBool("Supports Goal", false, true);
        }
        

        // Only custom spaces let the user choose landing and rocket behaviour. The other branches
        // force fixed values on every draw, so a space moved away from Custom loses those choices.
        if (spaceNode.BaseNodeType == BoardNodeType.Custom)
        {
            ModEditorGui.HelpMarker("This space will act like a pathing-type space with this option disabled. Players will move over it without using a step from the dice roll. This means they cannot directly land on this space.\nThis allows you to run actions triggered by players passing the space without allowing the space to be landed on.");
            modBoardSpace.ConsumeStepOnPass = ModEditorGui.InputBool("Can be landed on", modBoardSpace.ConsumeStepOnPass);
            if(!modBoardSpace.ConsumeStepOnPass)
            {
                ImGui.TextWrapped($"TIP: To avoid confusion by players, this space should not look like it can be landed on. People should know not to count it as a space when looking at the map and planning their move.");
            }
            ModEditorGui.HelpMarker("If a user is riding a Rocket Skewer item towards this space and would pass over it, this option forces the Rocket to end early. They will be dismounted on the space before this one, similar to how they are dismounted on the space before the Goal Chest.");
            modBoardSpace.StopRocket = ModEditorGui.InputBool("Stop Rocket from entering", modBoardSpace.StopRocket);
            if (modBoardSpace.StopRocket)
            {
                ImGui.TextWrapped($"WARNING: Use this option sparingly! Players will not expect their rocket to be stopped early and may be frustrated or feel they have wasted it.\nIdeally, make it clear on the board that the rocket will be ended before this space.");
            }
        }
        else if(spaceNode.BaseNodeType == BoardNodeType.Pathing)
        {
            // Pathing spaces never cost a step and never stop a rocket.
            modBoardSpace.ConsumeStepOnPass = false;
            modBoardSpace.StopRocket = false;
        }
        else
        {
            // Every other built-in type can be landed on and never stops a rocket.
            modBoardSpace.ConsumeStepOnPass = true;
            modBoardSpace.StopRocket = false;
        }

        if(spaceNode.BaseNodeType == BoardNodeType.Start || spaceNode.BaseNodeType == BoardNodeType.Pathing)
        {
            ModEditorGui.HelpMarker("Start spaces and Pathing spaces cannot be disabled.");
            ModEditorGui.InputBool("Start Disabled", false, true);
        }
        else
        {
            ModEditorGui.HelpMarker("This board space will be disabled at the start of the game.\nThis is useful if you are using actions to enable/disable board spaces and need this space to begin in the disabled state.");
            modBoardSpace.DisabledOnStart = ModEditorGui.InputBool("Start Disabled", modBoardSpace.DisabledOnStart);
            // The note checks the node's DisabledOnStart rather than the checkbox just drawn, and
            // appears only when the goal could otherwise spawn on this space.
            if(spaceNode.DisabledOnStart && spaceNode.CanSupportGoalSpawnBasic())
            {
                ImGui.Indent(16);
                ImGui.TextWrapped("Note: The goal chest and weapons cache will not spawn on this space while disabled. If the space is enabled during the game, the goal can spawn.");
                ImGui.Unindent(16);
            }
        }

        // Only forward connections are listed; backward entries are not shown and change only
        // through the mirroring inside the loop.
        BoardNodeConnection[] allConnections = Array.FindAll(modBoardSpace.nodeConnections, (connection) => { return connection.connection_type == BoardNodeConnectionDirection.Forward; });

        // EndGroup is called after this if whatever StartGroup returns, so every StartGroup is
        // matched even when the group is collapsed.
        if(ModEditorGui.StartGroup("Outgoing Connections", "Click the blue arrow beside a board space to start a new connection. \nClick another board space to confirm the connection, or click somehwere in the scene to place and connect to a new board space.\nTo delete a connection between board spaces, select the connection and press the Delete key on your keyboard."))
        {
            if (allConnections.Length > 0)
            {
                foreach (BoardNodeConnection connection in allConnections)
                {
                    ImGui.Text("Connection to " + connection.node.gameObject.name);
                    ModEditorGui.HelpMarker("How the player moves along this connection.\n- Walking is the default and shows the player walking to the next space.\n- Jumping makes the player perform a single jump from this node to the next.\n- Teleport moves instantly to the next board space and doesn't create a visible path.");
                    // The ##hash suffix gives each connection's widget its own ImGui ID while
                    // showing the same label, so the dropdowns of two connections do not share
                    // state.
                    var newTransitionValue = (ModExposedBoardNodeTransitions)ModEditorGui.InputEnum($"Player Transition##{connection.GetHashCode()}", typeof(ModExposedBoardNodeTransitions), (int)connection.transition, true);

                    // The comparison is made in the exposed enum, and writing only on change keeps
                    // the back-connection search from running every frame.
                    if (newTransitionValue != (ModExposedBoardNodeTransitions)connection.transition)
                    {
                        // The reverse entry is the first connection on the target node that points
                        // back to this node. If none is found, the change stays one-sided and an
                        // error is logged.
                        connection.transition = (BoardNodeTransition)newTransitionValue;

                        // change the transition type of the connection leading back from the node this connection points to.
                        BoardNodeConnection backConnection = Array.Find(connection.node.nodeConnections, (backConnection) => { return backConnection.node == modBoardSpace.GetBoardNode(); });
                        if (backConnection != null)
                        {
                            backConnection.transition = (BoardNodeTransition)newTransitionValue;
                        }
                        else
                        {
                            Debug.LogError("Couldn't find the backwards connection. Something is probably not right here.");
                        }
                    }

                    ModEditorGui.HelpMarker("This connection will be disabled at the start of the game.\nThis is useful if you are using actions to enable/disable connections and need a connection to begin in the disabled state.");
                    bool newDisabledOnStartValue = ModEditorGui.InputBool($"Start Disabled##{connection.GetHashCode()}", connection.disabledOnStart);
                    // This uses the same mirroring as the transition: the flag is copied onto the
                    // target node's first connection that points back to this space.
                    if (newDisabledOnStartValue != connection.disabledOnStart)
                    {
                        connection.disabledOnStart = newDisabledOnStartValue;

                        // update the flag on the back connection too
                        BoardNodeConnection backConnection = Array.Find(connection.node.nodeConnections, (backConnection) => { return backConnection.node == modBoardSpace.GetBoardNode(); });
                        if (backConnection != null)
                        {
                            backConnection.disabledOnStart = newDisabledOnStartValue;
                        }
                        else
                        {
                            Debug.LogError("Couldn't find the backwards connection. Something is probably not right here.");
                        }
                    }
                }
            }
            else
            {
                ImGui.TextWrapped($"This space has no outgoing connections. Click on the blue arrow near this board space to start a new connection.");
            }
        }
        ModEditorGui.EndGroup();

        // A width of -1 stretches the button across the available width; the click passes this
        // space's GameObject to BoardNode.AlignSquare.
        if (ImGui.Button("Align board space to ground", new Vector2(-1, 0)))
        {
            BoardNode.AlignSquare(modBoardSpace.gameObject);
        }
    }

    /// <summary>
    /// Appends one line per failing check, each starting with a newline so it follows the help
    /// marker's opening sentence. An empty string comes back when no check fails; an intersection
    /// that is also a graveyard yields two lines.
    /// </summary>
    private string GetGoalBlockedReasons(BoardNode boardNode)
    {
        string noGoalReason = "";
        if (boardNode.HasIncomingTeleportConnections())
        {
            noGoalReason += "\n - This space is at the end of a teleport connection. Goals are not allowed on these spaces";
        }

        // More than one forward node counts as an intersection; zero or one forward nodes pass
        // this check.
        if (boardNode.GetForwardNodes(null, false).Count > 1)
        {
            noGoalReason += "\n - This space is an intersection with multiple paths. Goals are not allowed on intersections.";
        }

        if(!boardNode.CostsAStepToPass())
        {
            noGoalReason += "\n - This space cannot be landed on. It is either a Pathing space or a custom space with \'Can be landed on\' disabled. The player must be able to land on the space for it support the goal.";
        }

        // This check uses CurrentNodeType, not the BaseNodeType used elsewhere in the inspector,
        // so the node's current type is what decides it.
        if(boardNode.CurrentNodeType == BoardNodeType.Graveyard)
        {
            noGoalReason += "\n - The goal can't be spawned on graveyard spaces.";
        }

        return noGoalReason;
    }
}

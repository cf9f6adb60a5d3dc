/*
 * Shows an editor panel for a nav mesh agent and writes each edited value straight back onto it.
 * The target is cast once, then each field is read, passed through an input widget and reassigned.
 * The fields are grouped under separator and label headings for steering, obstacle avoidance and
 * path finding.
 */
using System;
using UnityEngine;

public class ModNavMeshAgentInspector : ModInspector {
	public void OnInspector(ModReflectedType component) {
		// The cast throws InvalidCastException if the reflected target is not a ModNavMeshAgent.
		ModNavMeshAgent navMeshAgent = (ModNavMeshAgent)component.GetTarget();

		// The agent type choices come from GameManager.NavMeshAgentTypeNames.
		navMeshAgent.agentTypeID = ModEditorGui.InputCombo("Agent Type", GameManager.NavMeshAgentTypeNames, navMeshAgent.agentTypeID, false);
		navMeshAgent.baseOffset = ModEditorGui.InputFloat("Base Offset", navMeshAgent.baseOffset, false);

		ImGui.Separator();
		ImGui.Text("Steering");

		navMeshAgent.angularSpeed = ModEditorGui.InputFloat("Angular Speed", navMeshAgent.angularSpeed, false);
		navMeshAgent.acceleration = ModEditorGui.InputFloat("Acceleration", navMeshAgent.acceleration, false);
		navMeshAgent.stoppingDistance = ModEditorGui.InputFloat("Stopping Distance", navMeshAgent.stoppingDistance, false);
		navMeshAgent.autoBraking = ModEditorGui.InputBool("Auto Braking", navMeshAgent.autoBraking, false);

		ImGui.Separator();
		ImGui.Text("Obstacle Avoidance");

		navMeshAgent.radius = ModEditorGui.InputFloat("Radius", navMeshAgent.radius, false);
		navMeshAgent.height = ModEditorGui.InputFloat("Height", navMeshAgent.height, false);
		// The enum goes through int both ways because InputEnum takes and returns an int.
		navMeshAgent.obstacleAvoidanceType = (UnityEngine.AI.ObstacleAvoidanceType)ModEditorGui.InputEnum("Quality", typeof(UnityEngine.AI.ObstacleAvoidanceType), (int)navMeshAgent.obstacleAvoidanceType, true);
		navMeshAgent.radius = ModEditorGui.InputFloat("Radius", navMeshAgent.radius, false);
		navMeshAgent.priority = ModEditorGui.InputInt("Priority", navMeshAgent.priority);

		ImGui.Separator();
		ImGui.Text("Path Finding");

		navMeshAgent.autoTraverseOffMeshLink = ModEditorGui.InputBool("Auto Traverse Off Mesh Link", navMeshAgent.autoTraverseOffMeshLink, false);
		navMeshAgent.autoRepath = ModEditorGui.InputBool("Auto Repath", navMeshAgent.autoRepath, false);
		// Area mask bits are shown as named flags from GameManager.NavMeshAreaMaskNames.
		navMeshAgent.areaMask = ModEditorGui.StartFlags("Area Mask", GameManager.NavMeshAreaMaskNames, navMeshAgent.areaMask, false, false);
	}
}

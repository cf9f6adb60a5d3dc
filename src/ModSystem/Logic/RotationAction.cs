/*
 * Sets, or combines with, a target's rotation as Euler angles in world or local space.
 * PerformOperation applies the chosen operation with m_rotation. Players are teleported in place
 * with only the yaw of the result.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModActionMeta("Rotation", IconType.ArrowsSpin, IconColor.BoardGreen, "Modify a transform's rotation.", ActionCategory.Movement, PummelModTypeFlags.All)]
[ModWikiPageURL("https://modwiki.example/wiki/Rotation_Action")]
public class RotationAction : TargetAction
{
	[SerializeField]
	private ModActionSpace m_space;

	[SerializeField]
	private ModActionOperation m_operation;

	[SerializeField]
	private Vector3 m_rotation = Vector3.one;

	public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

	public RotationAction()
		: base(ModActionType.Rotation)
	{
	}

	protected override void ExecuteOnTarget(Component component)
	{
		LeanTween.cancel(component.gameObject);
		bool isLocal = m_space != ModActionSpace.World;
		// Euler angles read back from a quaternion come out as Unity chooses them (each within
		// 0..360). They may differ from the angles last typed in before the operation is applied.
		Vector3 eulerAngles = (isLocal ? component.transform.localRotation.eulerAngles : component.transform.rotation.eulerAngles);
		eulerAngles = eulerAngles.PerformOperation(m_rotation, m_operation);
		// For players, the chosen space is ignored: only the yaw is used, at the current world
		// position.
		if (component is SimpleModPlayer simpleModPlayer)
		{
			simpleModPlayer.TeleportPlayer(component.transform.position, Quaternion.Euler(0f, eulerAngles.y, 0f));
		}
		else if (isLocal)
		{
			component.transform.localRotation = Quaternion.Euler(eulerAngles);
		}
		else
		{
			component.transform.rotation = Quaternion.Euler(eulerAngles);
		}
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		m_space = (ModActionSpace)ModEditorGui.InputEnum("Space", typeof(ModActionSpace), (int)m_space, true);
		m_operation = (ModActionOperation)ModEditorGui.InputEnum("Operation", typeof(ModActionOperation), (int)m_operation, true);
		ModEditorGui.InputVec3("Rotation", ref m_rotation);
	}

	protected override string GetAdvancedTargetLabel()
	{
		return "Transforms";
	}

	protected override Type GetAcceptedTargetType()
	{
		return typeof(Transform[]);
	}
}

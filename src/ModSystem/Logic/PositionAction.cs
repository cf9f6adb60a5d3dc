/*
 * Sets, or combines with, a target's position in world or local space. PerformOperation applies
 * the chosen operation to m_position.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModActionMeta("Position", IconType.Arrows, IconColor.TransformRed, "Modify a transform's position.", ActionCategory.Movement, PummelModTypeFlags.All)]
[ModWikiPageURL("https://modwiki.example/wiki/Position_Action")]
public class PositionAction : TargetAction
{
	[SerializeField]
	private ModActionSpace m_space;

	[SerializeField]
	private ModActionOperation m_operation;

	[SerializeField]
	private Vector3 m_position = Vector3.one;

	public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

	public PositionAction()
		: base(ModActionType.Position)
	{
	}

	protected override void ExecuteOnTarget(Component component)
	{
		// Cancels tweens on the object first, so an ongoing tween does not keep driving the
		// position afterwards.
		LeanTween.cancel(component.gameObject);
		// Every space other than World uses localPosition.
		bool isLocal = m_space != ModActionSpace.World;
		Vector3 position = (isLocal ? component.transform.localPosition : component.transform.position);
		// The result is written back to the same space it was read from.
		position = position.PerformOperation(m_position, m_operation);
		if (isLocal)
		{
			component.transform.localPosition = position;
		}
		else
		{
			component.transform.position = position;
		}
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		m_space = (ModActionSpace)ModEditorGui.InputEnum("Space", typeof(ModActionSpace), (int)m_space, true);
		m_operation = (ModActionOperation)ModEditorGui.InputEnum("Operation", typeof(ModActionOperation), (int)m_operation, true);
		ModEditorGui.InputVec3("Position", ref m_position);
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

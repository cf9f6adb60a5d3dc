/*
 * Sets, or combines with, a target's local scale using PerformOperation with m_scale. Running
 * tweens are cancelled first.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModActionMeta("Scale", IconType.ArrowsMaximize, IconColor.IntBlue, "Modify a transform's scale.", ActionCategory.Movement, PummelModTypeFlags.All)]
[ModWikiPageURL("https://modwiki.example/wiki/Scale_Action")]
public class ScaleAction : TargetAction
{
	[SerializeField]
	private ModActionOperation m_operation;

	[SerializeField]
	private Vector3 m_scale = Vector3.one;

	public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

	public ScaleAction()
		: base(ModActionType.Scale)
	{
	}

	protected override void ExecuteOnTarget(Component component)
	{
		LeanTween.cancel(component.gameObject);
		// Always works in local scale; there is no world-space option.
		component.transform.localScale = component.transform.localScale.PerformOperation(m_scale, m_operation);
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		m_operation = (ModActionOperation)ModEditorGui.InputEnum("Operation", typeof(ModActionOperation), (int)m_operation, true);
		ModEditorGui.InputVec3("Scale", ref m_scale);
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

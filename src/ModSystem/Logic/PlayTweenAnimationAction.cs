/*
 * Tweens one transform channel of each target with LeanTween over m_time seconds, using the chosen
 * ease. The target may first be snapped to a start value. The end value is then computed from the
 * transform as it stands after that snap. The rotate-around types instead turn the object by
 * m_rotationDegrees about m_rotationAxis. GetCurrentValue reads the channel that m_tweenType
 * selects, and both the start and end steps use it.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[ModActionMeta("Play Tween Animation", IconType.PlayCircle, IconColor.White, "Animates an object's transform values over time.", ActionCategory.Movement, PummelModTypeFlags.All)]
[ModWikiPageURL("https://modwiki.example/wiki/Play_Tween_Animation_Action")]
public class PlayTweenAnimationAction : TargetAction
{
	[SerializeField]
	private LeanTweenType m_easeType = LeanTweenType.linear;

	[SerializeField]
	private ModTweenType m_tweenType;

	[SerializeField]
	private float m_time = 1f;

	[SerializeField]
	private Vector3 m_startValue = Vector3.zero;

	[SerializeField]
	private ModTweenValue m_startValueType;

	[SerializeField]
	private ModTweenValue m_endValueType = ModTweenValue.Offset;

	[SerializeField]
	private Vector3 m_endValue = Vector3.one;

	[SerializeField]
	private float m_rotationDegrees = 0f;

	[SerializeField]
	private Vector3 m_rotationAxis = Vector3.up;

	public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

	public PlayTweenAnimationAction()
		: base(ModActionType.PlayTweenAnimation)
	{
	}

	protected override void ExecuteOnTarget(Component component)
	{
		if (component == null)
		{
			return;
		}
		GameObject gameObject = component.gameObject;
		if (gameObject == null)
		{
			return;
		}
		// Specific uses m_startValue as is, and Offset adds it to the current value. Any other
		// start type leaves the transform where it is.
		Vector3 startValue = m_startValue;
		if (m_startValueType == ModTweenValue.Offset)
		{
			startValue = GetCurrentValue(gameObject.transform);
			startValue += m_startValue;
		}
		if (m_startValueType == ModTweenValue.Specific || m_startValueType == ModTweenValue.Offset)
		{
			switch (m_tweenType)
			{
			case ModTweenType.WorldPosition:
				gameObject.transform.position = startValue;
				break;
			case ModTweenType.LocalRotation:
			// For the rotate-around types, the start value is applied as a local rotation.
			case ModTweenType.RotateAroundLocalAxis:
			case ModTweenType.RotateAroundWorldAxis:
				gameObject.transform.localRotation = Quaternion.Euler(startValue);
				break;
			case ModTweenType.WorldRotation:
				gameObject.transform.rotation = Quaternion.Euler(startValue);
				break;
			case ModTweenType.LocalScale:
				gameObject.transform.localScale = startValue;
				break;
			case ModTweenType.LocalPosition:
				gameObject.transform.localPosition = startValue;
				break;
			}
		}
		// Because the snap above has already happened, an Offset end is relative to the start.
		// Position (0,0,0) with start Offset (0,1,0) and end Offset (0,0,5) tweens from (0,1,0) to
		// (0,1,5).
		Vector3 endValue = m_endValue;
		if (m_endValueType == ModTweenValue.Offset)
		{
			endValue = GetCurrentValue(gameObject.transform);
			endValue += m_endValue;
		}
		else if (m_endValueType == ModTweenValue.Current)
		{
			endValue = GetCurrentValue(gameObject.transform);
		}
		switch (m_tweenType)
		{
		case ModTweenType.WorldPosition:
			LeanTween.move(gameObject, endValue, m_time).setEase(m_easeType);
			break;
		case ModTweenType.LocalRotation:
			LeanTween.rotateLocal(gameObject, endValue, m_time).setEase(m_easeType);
			break;
		case ModTweenType.LocalScale:
			LeanTween.scale(gameObject, endValue, m_time).setEase(m_easeType);
			break;
		case ModTweenType.LocalPosition:
			LeanTween.moveLocal(gameObject, endValue, m_time).setEase(m_easeType);
			break;
		// The rotate-around tweens ignore endValue and use only the axis and the degrees.
		case ModTweenType.RotateAroundLocalAxis:
			LeanTween.rotateAroundLocal(gameObject, m_rotationAxis, m_rotationDegrees, m_time).setEase(m_easeType);
			break;
		case ModTweenType.RotateAroundWorldAxis:
			LeanTween.rotateAround(gameObject, m_rotationAxis, m_rotationDegrees, m_time).setEase(m_easeType);
			break;
		case ModTweenType.WorldRotation:
			LeanTween.rotate(gameObject, endValue, m_time).setEase(m_easeType);
			break;
		}
	}

	/// <summary>
	/// Returns the value of the channel m_tweenType selects; rotations come back as Euler angles.
	/// Unknown types give zero.
	/// </summary>
	private Vector3 GetCurrentValue(Transform tr)
	{
		Vector3 result;
		switch (m_tweenType)
		{
		case ModTweenType.WorldPosition:
			result = tr.position;
			break;
		case ModTweenType.LocalRotation:
		case ModTweenType.RotateAroundLocalAxis:
		case ModTweenType.RotateAroundWorldAxis:
			result = tr.localRotation.eulerAngles;
			break;
		case ModTweenType.WorldRotation:
			result = tr.rotation.eulerAngles;
			break;
		case ModTweenType.LocalScale:
			result = tr.localScale;
			break;
		case ModTweenType.LocalPosition:
			result = tr.localPosition;
			break;
		default:
			result = Vector3.zero;
			break;
		}
		return result;
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		m_tweenType = (ModTweenType)ModEditorGui.InputEnum("Type", typeof(ModTweenType), (int)m_tweenType);
		// Only the ease values in this list are offered.
		m_easeType = (LeanTweenType)ModEditorGui.InputEnum("Ease Type", typeof(LeanTweenType), (int)m_easeType, false, new int[5] { 0, 35, 36, 38, 37 });
		ModEditorGui.InputFloat("Time", ref m_time, 0f, 0f);
		// Negative times are made positive, then capped at 3600, so -5 becomes 5.
		m_time = Mathf.Clamp(Mathf.Abs(m_time), 0f, 3600f);
		// For the rotate-around types, the start and end types are shown disabled at fixed values.
		// The stored types are not changed here.
		if (m_tweenType == ModTweenType.RotateAroundLocalAxis || m_tweenType == ModTweenType.RotateAroundWorldAxis)
		{
			ModEditorGui.InputVec3("Rotation Axis", ref m_rotationAxis);
			ImGui.PushItemFlag(ImGuiItemFlags.Disabled, true);
			ImGui.SetStyleAlpha(0.5f);
			ModEditorGui.InputEnum("Start Type", typeof(ModTweenValue), 0);
			ModEditorGui.InputEnum("End Type", typeof(ModTweenValue), 2);
			ImGui.SetStyleAlpha(1f);
			ImGui.PopItemFlag();
			ModEditorGui.InputFloat("Degrees Around Axis", ref m_rotationDegrees, 0f, 0f);
			return;
		}
		m_startValueType = (ModTweenValue)ModEditorGui.InputEnum("Start Type", typeof(ModTweenValue), (int)m_startValueType);
		if (m_startValueType == ModTweenValue.Offset || m_startValueType == ModTweenValue.Specific)
		{
			ModEditorGui.InputVec3("Start", ref m_startValue);
		}
		m_endValueType = (ModTweenValue)ModEditorGui.InputEnum("End Type", typeof(ModTweenValue), (int)m_endValueType);
		if (m_endValueType == ModTweenValue.Offset || m_endValueType == ModTweenValue.Specific)
		{
			ModEditorGui.InputVec3("End", ref m_endValue);
		}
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

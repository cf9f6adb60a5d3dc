/*
 * Copies chosen axes of another transform onto each target transform: world position, world
 * rotation (as Euler angles) and local scale. The source comes through a ModAssetReference. A
 * nine-bit flag set decides which axes are copied. The inspector rebuilds that flag set on every
 * draw from one checkbox row per channel. Player targets are also passed to TeleportPlayer with
 * the new position and a yaw-only rotation.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModActionMeta("Match Transform", IconType.ObjectCopy, IconColor.TransformRed, "Match the position, rotation and/or scale of the target object's transform to another transform.", ActionCategory.Movement, PummelModTypeFlags.All)]
[ModWikiPageURL("https://modwiki.example/wiki/Match_Transform_Action")]
public class MatchTransformAction : TargetAction
{
	/// <summary>
	/// Each axis of each channel has its own bit, so any mix fits in one value and is tested with
	/// HasFlag. The field default below is 0x3F: the six position and rotation bits, with scale
	/// off.
	/// </summary>
	[Flags]
	private enum TransformValues
	{
		PositionX = 1,
		PositionY = 2,
		PositionZ = 4,
		RotationX = 8,
		RotationY = 0x10,
		RotationZ = 0x20,
		ScaleX = 0x40,
		ScaleY = 0x80,
		ScaleZ = 0x100
	}

	[SerializeField]
	private ModAssetReference<Transform> m_transformToMatch;

	[SerializeField]
	private TransformValues m_transformValuesToMatch = TransformValues.PositionX | TransformValues.PositionY | TransformValues.PositionZ | TransformValues.RotationX | TransformValues.RotationY | TransformValues.RotationZ;

	/// <summary>
	/// The getter returns null when the reference or its resolved asset is missing. The setter
	/// replaces the whole reference with a new one that wraps the given transform.
	/// </summary>
	public Transform TransformToMatch
	{
		get
		{
			if (m_transformToMatch == null || m_transformToMatch.Asset == null)
			{
				return null;
			}
			return m_transformToMatch.Asset.transform;
		}
		set
		{
			m_transformToMatch = new ModAssetReference<Transform>(value);
		}
	}

	public override ModActionRunMode ActionRunMode => ModActionRunMode.ServerRelay;

	public MatchTransformAction()
		: base(ModActionType.MatchTransform)
	{
	}

	/// <summary>
	/// Works on a copy of each current value. Only flagged axes take the source's value and the
	/// rest keep the target's own. Each channel is written back once.
	/// </summary>
	protected override void ExecuteOnTarget(Component component)
	{
		// An unresolved asset or an empty GUID only logs a warning, and the target is left
		// unchanged.
		if (m_transformToMatch == null || m_transformToMatch.Asset == null || m_transformToMatch.GUID == SerializableGuid.Empty)
		{
			Debug.LogWarning("Transform to match is null. Ignoring Match Transform action.");
			return;
		}
		Transform transform = m_transformToMatch.Asset.transform;
		Vector3 position = component.transform.position;
		position.x = (m_transformValuesToMatch.HasFlag(TransformValues.PositionX) ? transform.position.x : position.x);
		position.y = (m_transformValuesToMatch.HasFlag(TransformValues.PositionY) ? transform.position.y : position.y);
		position.z = (m_transformValuesToMatch.HasFlag(TransformValues.PositionZ) ? transform.position.z : position.z);
		component.transform.position = position;
		// Rotation is mixed per Euler angle. With only RotationY set, a target at (10, 0, 0) and a
		// source at (0, 90, 0) end at (10, 90, 0).
		Vector3 eulerAngles = component.transform.rotation.eulerAngles;
		eulerAngles.x = (m_transformValuesToMatch.HasFlag(TransformValues.RotationX) ? transform.rotation.eulerAngles.x : eulerAngles.x);
		eulerAngles.y = (m_transformValuesToMatch.HasFlag(TransformValues.RotationY) ? transform.rotation.eulerAngles.y : eulerAngles.y);
		eulerAngles.z = (m_transformValuesToMatch.HasFlag(TransformValues.RotationZ) ? transform.rotation.eulerAngles.z : eulerAngles.z);
		component.transform.rotation = Quaternion.Euler(eulerAngles);
		if (component is SimpleModPlayer simpleModPlayer)
		{
			// The rotation handed to the player keeps only the yaw of the mixed angles; pitch and
			// roll are dropped.
			simpleModPlayer.TeleportPlayer(component.transform.position, Quaternion.Euler(0f, eulerAngles.y, 0f));
		}
		// Scale is applied after the teleport and reads local scale on both sides, so neither
		// parent's scale is considered.
		Vector3 localScale = component.transform.localScale;
		localScale.x = (m_transformValuesToMatch.HasFlag(TransformValues.ScaleX) ? transform.localScale.x : localScale.x);
		localScale.y = (m_transformValuesToMatch.HasFlag(TransformValues.ScaleY) ? transform.localScale.y : localScale.y);
		localScale.z = (m_transformValuesToMatch.HasFlag(TransformValues.ScaleZ) ? transform.localScale.z : localScale.z);
		component.transform.localScale = localScale;
	}

	/// <summary>
	/// The flags are rebuilt from the three rows on each draw. Rows never share a bit, so adding
	/// their results equals OR-ing them. Full position plus only RotationY gives 1+2+4+0x10 = 0x17.
	/// </summary>
	public override void DrawInspector()
	{
		base.DrawInspector();
		int mask = 0;
		mask += DrawRow("Position", TransformValues.PositionX, TransformValues.PositionY, TransformValues.PositionZ);
		mask += DrawRow("Rotation", TransformValues.RotationX, TransformValues.RotationY, TransformValues.RotationZ);
		mask += DrawRow("Scale", TransformValues.ScaleX, TransformValues.ScaleY, TransformValues.ScaleZ);
		m_transformValuesToMatch = (TransformValues)mask;
		ModEditorGui.DrawValue(this, "TransformToMatch", typeof(MatchTransformAction), typeof(Transform), "Transform To Match");
	}

	/// <summary>
	/// Returns the sum of the row's ticked axis bits, read after any change to All has been written
	/// into the field.
	/// </summary>
	private int DrawRow(string label, TransformValues valueX, TransformValues valueY, TransformValues valueZ)
	{
		ModEditorGui.StartItem(label);
		bool value = m_transformValuesToMatch.HasFlag(valueX) && m_transformValuesToMatch.HasFlag(valueY) && m_transformValuesToMatch.HasFlag(valueZ);
		bool isChecked = value;
		ImGui.Checkbox("All##" + label, ref value);
		// Any toggle of All first clears the row's three bits, then sets them again if All is now
		// ticked. So unticking All turns every axis in the row off, and ticking it turns them all
		// on.
		if (isChecked != value)
		{
			m_transformValuesToMatch &= ~valueX;
			m_transformValuesToMatch &= ~valueY;
			m_transformValuesToMatch &= ~valueZ;
		}
		if (value)
		{
			m_transformValuesToMatch |= valueX;
			m_transformValuesToMatch |= valueY;
			m_transformValuesToMatch |= valueZ;
		}
		ImGui.SameLine();
		// Vector2.left * -16 is (16, 0), a horizontal gap before the axis boxes.
		ImGui.Dummy(Vector2.left * -16f);
		ImGui.SameLine();
		int maskX = TransformValueCheckbox("X", valueX);
		ImGui.SameLine();
		int maskXY = maskX + TransformValueCheckbox("Y", valueY);
		ImGui.SameLine();
		int result = maskXY + TransformValueCheckbox("Z", valueZ);
		ModEditorGui.EndItem();
		return result;
	}

	/// <summary>
	/// Returns the flag's value when ticked, else 0, and never writes the field, so the caller must
	/// assign the summed mask. The text after ## is only the ImGui ID, kept unique by the flag
	/// name.
	/// </summary>
	private int TransformValueCheckbox(string label, TransformValues flag)
	{
		bool val = m_transformValuesToMatch.HasFlag(flag);
		ImGui.Checkbox($"{label}##{flag}", ref val);
		if (!val)
		{
			return 0;
		}
		return (int)flag;
	}

	protected override string GetAdvancedTargetLabel()
	{
		return "Transforms to Move";
	}

	protected override Type GetAcceptedTargetType()
	{
		return typeof(Transform[]);
	}
}

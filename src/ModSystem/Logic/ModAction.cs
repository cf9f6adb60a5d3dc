/*
 * Base class for mod actions, plus a small timing value. ModAction stores its serialized type,
 * tracks run-time started and finished flags, and offers virtual hooks for execution, timing,
 * coroutine and relay checks and inspector drawing, which subclasses override. GetActionClassType
 * maps each action type value to its implementing class, and ChangeType uses that map to build a
 * fresh action of another type.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

public struct ModActionExecutionTime
{
	public float RunDuration;

	public float AdditionalDelayDuration;

	public ModActionExecutionTime(float runDuration, float keepActiveDelay)
	{
		RunDuration = runDuration;
		AdditionalDelayDuration = keepActiveDelay;
	}

	/// <summary>
	/// Uses the run time as the additional delay too, so ModActionExecutionTime(2) gives 2 and 2.
	/// </summary>
	public ModActionExecutionTime(float runDuration)
	{
		RunDuration = runDuration;
		AdditionalDelayDuration = runDuration;
	}
}
[Serializable]
public class ModAction
{
	[SerializeField]
	private ModActionType m_type;

	[SerializeField]
	protected short m_version;

	/// <summary>
	/// Private fields without SerializeField are not serialized by Unity, so these run-time flags
	/// start false after loading.
	/// </summary>
	private bool m_hasStarted;

	private bool m_isFinished;

	public virtual ModActionRunMode ActionRunMode => ModActionRunMode.All;

	public ModActionType Type => m_type;

	public bool IsFinished
	{
		get
		{
			return m_isFinished;
		}
		set
		{
			m_isFinished = value;
		}
	}

	public bool HasStarted
	{
		get
		{
			return m_hasStarted;
		}
		set
		{
			m_hasStarted = value;
		}
	}

	public ModAction()
	{
		m_type = ModActionType.None;
	}

	public ModAction(ModActionType type)
	{
		m_type = type;
	}

	/// <summary>
	/// Copies every field, including the started and finished flags; reference fields such as lists
	/// or arrays in subclasses stay shared with the original.
	/// </summary>
	public ModAction ShallowCopy()
	{
		return (ModAction)MemberwiseClone();
	}

	/// <summary>
	/// Defaults to zero run time and zero extra delay; random is ignored here.
	/// </summary>
	public virtual ModActionExecutionTime GetExecutionTime(System.Random random)
	{
		return new ModActionExecutionTime(0f);
	}

	public virtual void DrawInspector()
	{
	}

	/// <summary>
	/// The base version only marks the action as started and returns null, so it requests no yield
	/// instruction.
	/// </summary>
	public virtual YieldInstruction Execute(ModEvent modEvent)
	{
		HasStarted = true;
		return null;
	}

	public virtual bool IsCoroutine()
	{
		return false;
	}

	public virtual bool IsRelayed()
	{
		return false;
	}

	/// <summary>
	/// Returns a new instance made with the mapped class's parameterless constructor, so none of
	/// the current settings carry over. When the type has no mapping, the current action is
	/// returned unchanged.
	/// </summary>
	public ModAction ChangeType(ModActionType type)
	{
		Type actionClassType = GetActionClassType(type);
		if (actionClassType != null)
		{
			return (ModAction)Activator.CreateInstance(actionClassType);
		}
		return this;
	}

	/// <summary>
	/// Each action type needs a case here or ChangeType cannot switch to it. None maps to this base
	/// class, and unmapped values log an error and return null.
	/// </summary>
	public static Type GetActionClassType(ModActionType type)
	{
		switch (type)
		{
		case ModActionType.None:
			return typeof(ModAction);
		case ModActionType.Wait:
			return typeof(WaitAction);
		case ModActionType.Kill:
			return typeof(KillAction);
		case ModActionType.ChangeHealth:
			return typeof(ChangeHealthAction);
		case ModActionType.ChangeScore:
			return typeof(ChangeScoreAction);
		case ModActionType.SpawnEffect:
			return typeof(SpawnEffectAction);
		case ModActionType.ShowMessage:
			return typeof(ShowMessageAction);
		case ModActionType.Scale:
			return typeof(ScaleAction);
		case ModActionType.SetColor:
			return typeof(SetColorAction);
		case ModActionType.SetActive:
			return typeof(SetActiveAction);
		case ModActionType.PlayTweenAnimation:
			return typeof(PlayTweenAnimationAction);
		case ModActionType.Position:
			return typeof(PositionAction);
		case ModActionType.Rotation:
			return typeof(RotationAction);
		case ModActionType.SetGravity:
			return typeof(SetGravityAction);
		case ModActionType.SetPlacement:
			return typeof(SetPlacementAction);
		case ModActionType.ModifyPlayer:
			return typeof(ModifyPlayerAction);
		case ModActionType.PlaySound:
			return typeof(PlaySoundAction);
		case ModActionType.SpawnPrefab:
			return typeof(SpawnPrefabAction);
		case ModActionType.HealPlayer:
			return typeof(HealPlayerAction);
		case ModActionType.DamagePlayer:
			return typeof(DamagePlayerAction);
		case ModActionType.GiveKeys:
			return typeof(GiveKeysAction);
		case ModActionType.DropKeys:
			return typeof(DropKeysAction);
		case ModActionType.GiveTrophy:
			return typeof(GiveTrophyAction);
		case ModActionType.GiveItem:
			return typeof(GiveItemAction);
		case ModActionType.SpawnKeys:
			return typeof(SpawnKeysAction);
		case ModActionType.ChangeVelocity:
			return typeof(ChangeVelocityAction);
		case ModActionType.MoveSpace:
			return typeof(MoveSpaceAction);
		case ModActionType.GiveMinigameItem:
			return typeof(GiveMinigameItemAction);
		case ModActionType.StunPlayer:
			return typeof(StunPlayerAction);
		case ModActionType.DropMinigameItem:
			return typeof(DropMinigameItemAction);
		case ModActionType.MatchTransform:
			return typeof(MatchTransformAction);
		case ModActionType.SetPlayerVisual:
			return typeof(SetPlayerVisualAction);
		case ModActionType.SetConnectionActive:
			return typeof(SetConnectionActiveAction);
		case ModActionType.SetBoardSpaceActive:
			return typeof(SetBoardSpaceActiveAction);
		case ModActionType.BoardPopup:
			return typeof(BoardPopupAction);
		case ModActionType.RemoveTrophy:
			return typeof(RemoveTrophyAction);
		default:
			Debug.LogError($"action {type} has no implementation");
			return null;
		}
	}
}

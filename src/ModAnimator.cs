/*
 * Exposes an Animator's controller, avatar, root motion, update mode and culling mode as mod
 * properties. Each property forwards straight to the Animator that SetupComponents fetches or
 * adds.
 */
using UnityEngine;

[ModSerialized(typeof(Animator), "Animator", "\uF1C9", false, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Default", PummelModTypeFlags.All, true)]
public class ModAnimator : ModBehaviour
{
	/// <summary>
	/// Set by SetupComponents; every property below needs that to have run first.
	/// </summary>
	private Animator m_animator
	{
		get
		{
			return (Animator)this.Component;
		}
		set
		{
			this.Component = value;
		}
	}

	public override void SetupComponents()
	{
		// The flag is true when the active mod is the editor or when this behaviour is disabled.
		this.m_animator = base.gameObject.GetOrAddBehaviour<Animator>(this.GetIndex, WorkshopController.CurrentActiveMod.IsEditor || !base.enabled);
		base.SetupComponents();
	}

	public RuntimeAnimatorController animatorController
	{
		get
		{
			return this.m_animator.runtimeAnimatorController;
		}
		set
		{
			this.m_animator.runtimeAnimatorController = value;
		}
	}

	public Avatar avatar
	{
		get
		{
			return this.m_animator.avatar;
		}
		set
		{
			this.m_animator.avatar = value;
		}
	}

	public bool applyRootMotion
	{
		get
		{
			return this.m_animator.applyRootMotion;
		}
		set
		{
			this.m_animator.applyRootMotion = value;
		}
	}

	public AnimatorUpdateMode updateMode
	{
		get
		{
			return this.m_animator.updateMode;
		}
		set
		{
			this.m_animator.updateMode = value;
		}
	}

	public AnimatorCullingMode cullingMode
	{
		get
		{
			return this.m_animator.cullingMode;
		}
		set
		{
			this.m_animator.cullingMode = value;
		}
	}
}

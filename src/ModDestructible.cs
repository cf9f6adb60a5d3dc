/*
 * Makes an object hittable: it holds the hit trigger's actions, obtains a network ID in play mode,
 * and passes incoming events to the board's trigger execution.
 */
using ModSystem.Logic;
using UnityEngine;

[DisallowMultipleComponent]
[ModSerialized(typeof(ModDestructible), "Hittable", "\uF306", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Red2, "Gameplay", PummelModTypeFlags.None, true)]
[ModCustomInspector(typeof(ModDestructibleInspector))]
public class ModDestructible : ModBehaviour, IEventReceiver, INetID
{
	[SerializeField]
	private HitTrigger m_onHitActions = new ModSystem.Logic.HitTrigger();

    public ModLogicTrigger OnHitActions { get => m_onHitActions; set => m_onHitActions = (ModSystem.Logic.HitTrigger)value; }

	private NetworkID m_netID;

	/// <summary>
	/// Runs setup again on a duplicated object, including the play-mode network ID.
	/// </summary>
	void OnPostDuplicate()
	{
		SetupComponents();
	}

	public override void SetupComponents()
	{
		if (IsPlayMode)
		{
			// A network ID is fetched or added only in play mode, with !enabled passed as the
			// second argument.
			m_netID = gameObject.GetOrAddNetworkID(this, !enabled);
		}

		base.SetupComponents(ModClickableColliderType.None);
	}

	public int GetNetID()
	{
		return (int)m_netID;
	}

    public void OnEvent(ModEvent eventInfo)
    {
        // Every event executes trigger index 0 and relays it.
        GameManager.Board.ExecuteTriggerAndRelayEvent(0, eventInfo, true);
    }

    public void OnExecuteTrigger(ModEvent modEvent, ushort triggerIndex)
    {
    }

	public void OnExecuteAction(ModEvent modEvent, ushort triggerIndex, ushort actionIndex)
    {
    }
}

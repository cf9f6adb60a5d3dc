/*
 * Turns collisions and weapon hits on this object into runs of logic-trigger action lists. OnEvent
 * filters incoming events by which of the hit, enter, stay and exit modes are enabled. FireTrigger
 * can limit firing to once per source, then hands the index and event to the board.
 * OnExecuteTrigger and OnExecuteAction map that ushort index onto one of four ModLogicTrigger
 * lists and run the actions locally. The collider's shape and dimensions follow the serialized
 * fields only in play mode. TriggerOnHit makes the collider solid and makes plain Hit events be
 * ignored.
 */
using ModSystem;
using ModSystem.Logic;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.example/wiki/Trigger_Component")]
[ModSerialized(typeof(ModTrigger), "Trigger", "\uF085", true, ModBehaviourLoadPriority.Default,
    ComponentIconColor.Yellow, "Gameplay",
    PummelModTypeFlags.Minigame, true)]
[ModCustomInspector(typeof(ModTriggerInspector))]
[ModCustomGizmo(typeof(ModTriggerGizmo), true, false)]
[ModAPI]
public class ModTrigger : ModBehaviour, INetID, IEventReceiver
{
    /// <summary>
    /// This component stores itself here in SetupComponents, so the shared Component refers to this
    /// behaviour rather than to a separate Unity component.
    /// </summary>
    private ModTrigger m_trigger
    {
        get => (ModTrigger) Component;
        set => Component = value;
    }

    [SerializeField] private ModTriggerShape m_triggerShape = ModTriggerShape.Box;
    [SerializeField] private Vector3 m_size = Vector3.one;
    [SerializeField] private Vector3 m_center = Vector3.zero;
    [SerializeField] private float m_radius = 0.5f;
    [SerializeField] private float m_height = 2f;
    [SerializeField] private bool m_triggerOnEnter = true;
    /// <summary>
    /// OnAfterDeserialize binds each of these four lists to its ModTriggerIndex.
    /// GetTriggerFromIndex resolves that same index when the actions run.
    /// </summary>
    [SerializeField] private ModLogicTrigger m_onHitActions = new ModLogicTrigger();
    [SerializeField] private ModLogicTrigger m_onEnterActions = new ModLogicTrigger();
    [SerializeField] private ModLogicTrigger m_onExitActions = new ModLogicTrigger();
    [SerializeField] private ModLogicTrigger m_onStayActions = new ModLogicTrigger();
    [SerializeField] private float m_stayTriggerInterval = 0.5f;
    
    /// <summary>
    /// Holds the collider in use for the chosen shape. The three typed fields below keep every
    /// shape collider created so far, and UpdateColliderSize writes to each non-null one.
    /// </summary>
    [SerializeField] private Collider m_currentCollider;
    
    [SerializeField] private BoxCollider m_boxCollider;
    [SerializeField] private SphereCollider m_sphereCollider;
    [SerializeField] private CapsuleCollider m_capsuleCollider;

    [SerializeField] private bool m_triggerOnHit;
    [SerializeField] private bool m_triggerOnStay;
    [SerializeField] private bool m_triggerOnExit;
    [SerializeField] private bool m_disableAfterTriggered = false;
    [SerializeField] private bool m_oneUsePerPlayer = false;
    
    /// <summary>
    /// Holds the sources that have already fired while OneUsePerPlayer is set. Nothing in this
    /// class removes entries, so each source fires at most once per component instance.
    /// </summary>
    List<IEventReceiver> m_activatedPlayers = new List<IEventReceiver>();
    
    public ModTriggerShape TriggerShape
    {
        get => m_triggerShape;
        set
        {
            // This must run before the field is assigned, because it compares the new shape with
            // the old m_triggerShape. With the order reversed it would see no change and keep the
            // old collider whenever one exists.
            UpdateTriggerShape(value);
            m_triggerShape = value;
        }
    }

    public Vector3 Size
    {
        get => m_size;
        set
        {
            // Size, Center, Radius and Height store the value first, because UpdateColliderSize
            // reads the properties back when it resizes.
            m_size = value;
            UpdateColliderSize();
        }
    }

    public Vector3 Center
    {
        get => m_center;
        set
        {
            m_center = value;
            UpdateColliderSize();
        }
    }

    public float Radius
    {
        get => m_radius;
        set
        {
            m_radius = value;
            UpdateColliderSize();
        }
    }

    public float Height
    {
        get => m_height;
        set
        {
            m_height = value;
            UpdateColliderSize();
        }
    }

    public bool TriggerOnHit
    {
        get => m_triggerOnHit;
        set
        {
            // Rerunning the update flips isTrigger on the current collider. It is solid (isTrigger
            // false) in hit mode and a trigger volume otherwise.
            m_triggerOnHit = value;
            UpdateColliderSize();
        }
    }

    public bool TriggerOnEnter
    {
        get => m_triggerOnEnter;
        set => m_triggerOnEnter = value;
    }

    public bool TriggerOnExit
    {
        get => m_triggerOnExit;
        set => m_triggerOnExit = value;
    }

    public bool TriggerOnStay
    {
        get => m_triggerOnStay;
        set => m_triggerOnStay = value;
    }

    public ModLogicTrigger OnHitActions
    {
        get => m_onHitActions;
        set => m_onHitActions = value;
    }

    public ModLogicTrigger OnEnterActions
    {
        get => m_onEnterActions;
        set => m_onEnterActions = value;
    }

    public ModLogicTrigger OnExitActions
    {
        get => m_onExitActions;
        set => m_onExitActions = value;
    }

    public ModLogicTrigger OnStayActions
    {
        get => m_onStayActions;
        set => m_onStayActions = value;
    }

    public float StayTriggerInterval
    {
        get => m_stayTriggerInterval;
        set => m_stayTriggerInterval = value;
    }

    public bool DisableAfterTriggered
    {
        get => m_disableAfterTriggered;
        set => m_disableAfterTriggered = value;
    }

    public bool OneUsePerPlayer
    {
        get => m_oneUsePerPlayer;
        set => m_oneUsePerPlayer = value;
    }

    private NetworkID m_netID;
    
    public int GetNetID()
    {
        return (int)m_netID;
    }
    
    /// <summary>
    /// The net id is only requested in play mode. SetState then applies the current enabled flag
    /// after Component has been set to this.
    /// </summary>
    public override void SetupComponents()
    {
        m_trigger = this;
        if (IsPlayMode)
            m_netID = gameObject.GetOrAddNetworkID(this, !enabled);
        SetState(enabled);
    }

    public override void OnAfterDeserialize()
    {
        // Action lists are bound to this receiver only in play mode. Outside play mode the
        // collider sync below also returns at once.
        if (IsPlayMode)
        {
            m_onHitActions.Setup(this, (int)ModTriggerIndex.Hit);
            m_onEnterActions.Setup(this, (int)ModTriggerIndex.TriggerEnter);
            m_onStayActions.Setup(this, (int)ModTriggerIndex.TriggerStay);
            m_onExitActions.Setup(this, (int)ModTriggerIndex.TriggerExit);
        }
        
        base.OnAfterDeserialize();
        UpdateColliderSize();
    }
    
    private bool m_shouldResetLastTriggerTime = false;
    /// <summary>
    /// Starting at float.MinValue makes the first stay event always pass the interval test, since
    /// Time.time minus float.MinValue is about 3.4e38.
    /// </summary>
    private float m_lastTriggerTime = float.MinValue;

    private void FireTrigger(ModEvent hitEvent, ushort triggerIndex)
    {
        // A source already in the list is skipped. The first event from a new source is recorded,
        // then relayed.
        if (OneUsePerPlayer)
        {
            if (!m_activatedPlayers.Contains(hitEvent.Source))
            {
                m_activatedPlayers.Add(hitEvent.Source);
                DoTriggerResponse(hitEvent, triggerIndex);
            }
        }
        else
        {
            DoTriggerResponse(hitEvent, triggerIndex);
        }
    }

    private void DoTriggerResponse(ModEvent hitEvent, ushort triggerIndex)
    {
        // Actions are not run here. The index and event go to the board's
        // ExecuteTriggerAndRelayEvent.
        GameManager.Board.ExecuteTriggerAndRelayEvent(triggerIndex, hitEvent, true);
    }

    /// <summary>
    /// The stay timestamp is written here, not at the moment of firing. Several stay events in the
    /// same frame therefore all compare against the old time and can each fire. Example: interval
    /// 0.5, stamped at 2.0; a stay at 2.3 gives 0.3 and is skipped, and one at 2.6 gives 0.6 and
    /// fires.
    /// </summary>
    void Update()
    {
        if (m_shouldResetLastTriggerTime)
        {
            m_lastTriggerTime = Time.time;
            m_shouldResetLastTriggerTime = false;
        }
    }
    
    public void OnEvent(ModEvent eventInfo)
    {
        switch (eventInfo.EventType)
        {
            case ModEventType.Hit:
            {
                if (eventInfo is HitEvent e)
                {
                    // Collision events count only when hit mode is off. Each flag is tested on its
                    // own, so one HitEvent carrying several HitType flags can fire enter, stay and
                    // exit in a single call.
                    if (!TriggerOnHit)
                    {
                        if (TriggerOnEnter && e.HitType.HasFlag(HitType.CollisionEnter))
                        {
                            FireTrigger(eventInfo, (ushort)ModTriggerIndex.TriggerEnter);
                        }
                        if (TriggerOnStay && e.HitType.HasFlag(HitType.CollisionStay))
                        {
                            if (Time.time - m_lastTriggerTime > m_stayTriggerInterval)
                            {
                                m_shouldResetLastTriggerTime = true;
                                FireTrigger(eventInfo, (ushort)ModTriggerIndex.TriggerStay);
                            }
                        }
                        if (TriggerOnExit && e.HitType.HasFlag(HitType.CollisionExit))
                        {
                            FireTrigger(eventInfo, (ushort)ModTriggerIndex.TriggerExit);
                        }
                    }
                }
                break;
            }
            case ModEventType.WeaponHit:
            {
                // Weapon hits fire only the hit list and only in hit mode, so weapon hits and
                // collision enter/stay/exit never fire from the same configuration.
                if (TriggerOnHit)
                {
                    FireTrigger(eventInfo, (ushort)ModTriggerIndex.Hit);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Any unknown index falls back to the hit list, the same mapping GetTriggerFromIndex uses.
    /// </summary>
    private ModAction[] GetActionListFromIndex(ushort triggerIndex)
    {
        switch (triggerIndex)
        {
            case (ushort)ModTriggerIndex.Hit:
                return m_onHitActions.Actions;
            case (ushort)ModTriggerIndex.TriggerEnter:
                return m_onEnterActions.Actions;
            case (ushort)ModTriggerIndex.TriggerStay:
                return m_onStayActions.Actions;
            case (ushort)ModTriggerIndex.TriggerExit:
                return m_onExitActions.Actions;
            default:
                return m_onHitActions.Actions;
        }
    }
    
    private ModLogicTrigger GetTriggerFromIndex(ushort triggerIndex)
    {
        switch (triggerIndex)
        {
            case (ushort)ModTriggerIndex.Hit:
                return m_onHitActions;
            case (ushort)ModTriggerIndex.TriggerEnter:
                return m_onEnterActions;
            case (ushort)ModTriggerIndex.TriggerStay:
                return m_onStayActions;
            case (ushort)ModTriggerIndex.TriggerExit:
                return m_onExitActions;
            default:
                return m_onHitActions;
        }
    }

    public void OnExecuteTrigger(ModEvent modEvent, ushort triggerIndex)
    {
        // Runs the whole list for the index.
        GetTriggerFromIndex(triggerIndex).RunActionsLocal(modEvent);

        if (DisableAfterTriggered)
        {
            // Deactivates the whole GameObject, not only this component.
            gameObject.SetActive(false);
        }
    }

    public void OnExecuteAction(ModEvent modEvent, ushort triggerIndex, ushort actionIndex)
    {
        // Queues the single action at actionIndex from the chosen list instead of running the
        // whole list.
        GetTriggerFromIndex(triggerIndex).QueueActionLocal(modEvent, actionIndex);
    }

    private void UpdateColliderSize()
    {
        // Outside play mode, edits change only the serialized fields.
        if (!IsPlayMode) return;

        // Every existing shape collider is resized, not just the current one. Center is shared by
        // all three shapes, and Radius is shared by sphere and capsule.
        if (m_boxCollider != null)
        {
            m_boxCollider.size = Size;
            m_boxCollider.center = Center;
        }

        if (m_sphereCollider != null)
        {
            m_sphereCollider.radius = Radius;
            m_sphereCollider.center = Center;
        }

        if (m_capsuleCollider != null)
        {
            m_capsuleCollider.height = Height;
            m_capsuleCollider.radius = Radius;
            m_capsuleCollider.center = Center;
        }
        
        if (m_currentCollider != null)
        {
            // Only the current collider gets the trigger flag.
            m_currentCollider.isTrigger = !TriggerOnHit;
        }
    }

    private void UpdateTriggerShape(ModTriggerShape shape)
    {
        if (!IsPlayMode) return;
        
        // A collider is rebuilt when the shape changes or none exists yet. For example, going from
        // Box to Sphere destroys the box collider, gets or adds a SphereCollider, and then applies
        // Radius and Center.
        if (shape != m_triggerShape || m_currentCollider == null)
        {
            if (m_currentCollider != null)
            {
                Destroy(m_currentCollider);
            }

            switch (shape)
            {
                case ModTriggerShape.Box:
                {
                    m_currentCollider = m_boxCollider = gameObject.GetOrAddCollider<BoxCollider>(GetIndex, !enabled);
                    break;
                }
                case ModTriggerShape.Sphere:
                {
                    m_currentCollider = m_sphereCollider = gameObject.GetOrAddCollider<SphereCollider>(GetIndex, !enabled);
                    break;
                }
                case ModTriggerShape.Capsule:
                {
                    m_currentCollider = m_capsuleCollider = gameObject.GetOrAddCollider<CapsuleCollider>(GetIndex, !enabled);
                    break;
                }
                // Custom destroys the current collider and adds none.
                case ModTriggerShape.Custom:

                    break;
            }
            
            UpdateColliderSize();
        }
    }
}

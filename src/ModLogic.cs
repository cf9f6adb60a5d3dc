/*
 * Hosts a list of logic triggers and drives them from Unity's lifecycle during play. After
 * deserialization, triggers are set up with their own index. Update then waits until all players
 * are ready, runs the trigger enable hooks once per enable, and on the server calls start hooks
 * once and update hooks every frame, unless a minigame controller reports it is not running.
 * Events and index-based trigger or action executions are forwarded to triggers, with setup done
 * lazily if needed. A scheduled disable deactivates the object only after the enable event has
 * run.
 */
using UnityEngine;
using WELLAVIO.Net;

[ModWikiPageURL("https://workshop.gamemods.example/wiki/Logic_Component")]
[DisallowMultipleComponent]
[ModSerialized(typeof(ModLogic), "Logic", "\uF808", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Blue, "Gameplay", PummelModTypeFlags.Minigame | PummelModTypeFlags.Map, true)]
[ModCustomInspector(typeof(ModLogicInspector))]
[ModQuadGizmo(0)]
[ModAPI()]
public class ModLogic : ModBehaviour, ModSystem.Logic.IEventReceiver, INetID
{
    /// <summary>
    /// A trigger's position in this array is its ushort index, used by SetupTriggers and the
    /// OnExecute methods. Reordering the array changes which trigger a given index reaches.
    /// </summary>
    [SerializeReference] private ModSystem.Logic.ModLogicTrigger[] m_triggers = new ModSystem.Logic.ModLogicTrigger[0];

    public ModSystem.Logic.ModLogicTrigger[] Triggers
    {
        get => m_triggers;
        set => m_triggers = value;
    }

    /// <summary>
    /// Assigned only in play mode. GetNetID reports int.MinValue while this is null.
    /// </summary>
    private NetworkID m_netID;
    private bool m_hasStarted = false;
    private bool m_allPlayersReady = false;

    /// <summary>
    /// Starts true, and each OnEnable clears it. It becomes true again only when DoOnEnableLogic
    /// gets past its readiness check.
    /// </summary>
    private bool m_hasRunOnEnableEvent = true;
    /// <summary>
    /// Consumed in Update. When this is set and the enable event has run, the object is deactivated
    /// once and the flag is cleared.
    /// </summary>
    private bool m_shouldDisableAfterEnableEvent;
    public bool HasRunOnEnableEvent()
    {
        return m_hasRunOnEnableEvent;
    }
    public void ScheduleDisableAfterEnableEvent()
    {
        m_shouldDisableAfterEnableEvent = true;
    }
    public void ClearScheduledDisable()
    {
        m_shouldDisableAfterEnableEvent = false;
    }

    public override void SetupComponents()
    {
        if (IsPlayMode)
        {
            // Only play mode gets a network id. In the editor m_netID stays null, which makes
            // OnEnable return early.
            m_netID = gameObject.GetOrAddNetworkID(this, !enabled);
        }

        base.SetupComponents(ModClickableColliderType.Sphere);
    }

    public override void OnAfterDeserialize()
    {
        if (IsPlayMode)
        {
            // Triggers are set up only in play mode. If an execution arrives before this has
            // happened, the OnExecute methods call SetupTriggers themselves.
            SetupTriggers();
        }

        base.OnAfterDeserialize();
    }

    private void SetupTriggers()
    {
        for (int i = 0; i < m_triggers.Length; i++)
        {
            // The loop index becomes the trigger's ushort id; for example, the third trigger
            // receives 2.
            m_triggers[i].Setup(this, (ushort)i);
        }
    }

    protected override void OnEnable()
    {
        // Cleared first so the enable logic runs again after each re-enable, whether that happens
        // here, in Start or in Update.
        m_hasRunOnEnableEvent = false;
        base.OnEnable();
        // With no valid network id (null or the int.MinValue value), the enable logic is left to
        // Start or Update.
        if (m_netID == null || (int)m_netID == int.MinValue) return;

        if (IsPlayMode && !m_hasRunOnEnableEvent)
        {
            DoOnEnableLogic();
        }
    }

    protected override void OnDisable()
    {
        for (int i = 0; i < m_triggers.Length; i++)
        {
            // Only triggers that have been set up receive the disable hook, and only on the
            // server.
            if (m_triggers[i].IsSetup && NetSystem.IsServer)
            {
                m_triggers[i].OnDisable();
            }
        }
    }

    private void DoOnEnableLogic()
    {
        // If not all players are ready, nothing runs and the flag stays false, so Update retries
        // each frame.
        if (!m_allPlayersReady) return;

        for (int i = 0; i < m_triggers.Length; i++)
        {
            if (m_triggers[i].IsSetup && NetSystem.IsServer)
            {
                m_triggers[i].OnEnable();
            }
        }

        // Set on clients too, where no trigger hook ran, so the enable phase counts as done
        // everywhere and the scheduled disable can proceed.
        m_hasRunOnEnableEvent = true;
    }

    protected override void Start()
    {
        base.Start();
        // Covers objects whose OnEnable returned before the enable logic could run.
        if (IsPlayMode && !m_hasRunOnEnableEvent)
        {
            DoOnEnableLogic();
        }
    }

    private bool CheckAllPlayersAreReadyForEvents()
    {
        // Outside the minigame board state no load check is needed, so readiness is reported at
        // once.
        if (GameManager.Board != null && GameManager.Board.BoardState != GameBoardState.Minigame)
        {
            Debug.Log("<color=yellow>Not playing a minigame so players must all be ready.</color>");
            return true;
        }

        // Inside a minigame but with no controller yet, readiness stays false and Update checks
        // again next frame.
        if (GameManager.Minigame == null)
            return false;

        // Example: with four players and one still waiting for its local load, this returns false.
        // Once no player reports that status, it returns true.
        for (int i = 0; i < GameManager.PlayerList.Count; i++)
        {
            if (GameManager.Minigame.GetPlayerStatus(GameManager.PlayerList[i].GlobalID) == MinigameLoadStatus.WaitingForLocalLoadComplete)
            {
                return false;
            }
        }

        return true;
    }

    MinigameController m_minigameController;
    /// <summary>
    /// Caches the controller the first time one exists and never replaces it afterwards.
    /// </summary>
    private void GetMinigameController()
    {
        if (m_minigameController == null && GameManager.Minigame != null)
        {
            m_minigameController = GameManager.Minigame;
        }
    }

    public void Update()
    {
        // Checked before the play-mode return, so a scheduled disable also takes effect outside
        // play mode once the enable event has run.
        if (m_shouldDisableAfterEnableEvent && m_hasRunOnEnableEvent)
        {
            m_shouldDisableAfterEnableEvent = false;
            gameObject.SetActive(false);
        }

        if (!IsPlayMode) return;

        GetMinigameController();

        if (!m_allPlayersReady)
        {
            // Once this is true the check is skipped for the rest of this object's life, because
            // nothing resets it.
            m_allPlayersReady = CheckAllPlayersAreReadyForEvents();

            if (!m_allPlayersReady) return;
        }

        if (IsPlayMode && !m_hasRunOnEnableEvent)
        {
            DoOnEnableLogic();
        }

        // Clients stop here. Start and update hooks run only on the server.
        if (!NetSystem.IsServer) return;

        // With no controller the triggers run freely. With one, they pause while it reports that
        // the minigame is not running.
        if (m_minigameController != null && !m_minigameController.IsMinigameRunning) return;
        
        // Start hooks fire once, on the first frame that passes every check above, and update
        // hooks begin in that same frame.
        if (!m_hasStarted)
        {
            for (int i = 0; i < m_triggers.Length; i++)
            {
                m_triggers[i].OnStart();
            }

            m_hasStarted = true;
        }

        for (int i = 0; i < m_triggers.Length; i++)
        {
            m_triggers[i].OnUpdate();
        }
    }

    public void OnEvent(ModSystem.Logic.ModEvent modEvent)
    {
        // Every event goes to every trigger, set up or not, with no filtering here.
        for (int i = 0; i < m_triggers.Length; i++)
        {
            m_triggers[i].OnEvent(modEvent);
        }
    }

    public void OnExecuteTrigger(ModSystem.Logic.ModEvent modEvent, ushort triggerIndex)
    {
        // Bounds check on the index. With three triggers, indices 0 to 2 pass, while 3 logs an
        // error and does nothing.
        if (m_triggers != null && m_triggers.Length > triggerIndex)
        {
            // Lazy setup covers calls that arrive before OnAfterDeserialize has set triggers up.
            // It sets up all triggers, not just this one.
            if (!m_triggers[triggerIndex].IsSetup)
            {
                Debug.LogWarning("<color=red>Had to set up triggers from OnExecuteTrigger in ModLogic.cs</color>");
                SetupTriggers();
            }
            m_triggers[triggerIndex].RunActionsLocal(modEvent);
        }
        else Debug.LogError("triggerIndex is greater than the list of triggers!");
    }

    public void OnExecuteAction(ModSystem.Logic.ModEvent modEvent, ushort triggerIndex, ushort actionIndex)
    {
        if (m_triggers != null && m_triggers.Length > triggerIndex)
        {
            // The trigger is read before the lazy setup. SetupTriggers calls Setup on the same
            // instances in the array, so this reference still points at the set-up trigger.
            ModSystem.Logic.ModLogicTrigger trigger = m_triggers[triggerIndex];

            if (!trigger.IsSetup)
            {
                Debug.LogWarning("<color=red>Had to set up triggers from OnExecuteAction in ModLogic.cs</color>");
                SetupTriggers();
            }

            // The action index is checked against this trigger's own action array before the
            // action is queued.
            if (trigger.Actions.Length > actionIndex)
            {
                trigger.QueueActionLocal(modEvent, actionIndex);
            }
            else Debug.LogError("The action index is greater than the list of actions! Skipping action. This is a bug and should not occur!");
        }
        else Debug.LogError("triggerIndex is greater than the list of triggers! This can happen where there is both a Trigger component and a Logic component on the same gameobject. These two components should not exist on the same gameobject.");
    }

    public int GetNetID()
    {
        // int.MinValue stands for no network id, and OnEnable treats the same value as not ready.
        return m_netID != null ? (int)m_netID : int.MinValue;
    }

    /// <summary>
    /// Filled on the first SetColor call and reused after that, so ModProp components added later
    /// are not tinted.
    /// </summary>
    private ModProp[] m_props;
    public void SetColor(Color color)
    {
        foreach (var prop in GetProps())
        {
            prop.tintColor = color;
        }
    }

    ModProp[] GetProps()
    {
        if (m_props == null) m_props = GetComponents<ModProp>();
        return m_props;
    }

    void OnCollisionEnter(Collision collision)
    {

    }
}

/*
 * Subclasses react to lifecycle calls (OnStart, OnEnable, OnDisable, OnUpdate) or to OnEvent, then
 * call Execute, which passes the trigger index and event to GameManager.Board. Actions run through
 * RunActionsLocal and QueueActionLocal, which keep one ModActionRunner per event seed and drop it
 * when that runner reports it has finished. Setup must be called first with an owner and an index;
 * until then Execute, RunActionsLocal and QueueActionLocal log an error and return. The class also
 * maps trigger types to classes for copying, and it works out how long a run of actions takes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace ModSystem.Logic {
    [Serializable]
    public class ModLogicTrigger {
        [SerializeField]
        protected ModTriggerType m_type;

        /// <summary>
        /// SerializeReference lets the array hold ModAction subclasses by reference. It starts
        /// empty rather than null.
        /// </summary>
        [SerializeField, SerializeReference]
        protected ModAction[] m_actions = new ModAction[0];

        /// <summary>
        /// This field and the next two have no SerializeField, so Unity does not save them. They
        /// only get values when Setup runs.
        /// </summary>
        protected bool m_isSetup;

        protected ushort m_localTriggerIndex;

        protected IEventReceiver m_owner;

        private bool m_isRunningActions;

        /// <summary>
        /// Runners are keyed by event seed, so events with the same seed share one runner while it
        /// exists. RemoveActionRunner deletes the entry when that runner finishes.
        /// </summary>
        protected readonly Dictionary<int, ModActionRunner> m_modActionRunners = new Dictionary<int, ModActionRunner>();

        public ModTriggerType TriggerType {
            get => m_type;
            set => m_type = value;
        }

        public ModAction[] Actions {
            get => m_actions;
            set => m_actions = value;
        }
        
        public ushort LocalTriggerIndex {
            get => m_localTriggerIndex;
            set => m_localTriggerIndex = value;
        }

        /// <summary>
        /// Both a Setup call and a non-null owner are needed, so Setup(null, i) still leaves this
        /// false.
        /// </summary>
        public bool IsSetup => m_isSetup && m_owner != null;

        /// <summary>
        /// This is one flag for every runner, whatever the seed. RunActionsLocal sets it and each
        /// RemoveActionRunner call clears it.
        /// </summary>
        public bool IsRunningActions { get => m_isRunningActions;
            private set => m_isRunningActions = value;
        }

        /// <summary>
        /// The type None maps back to this base class in GetTriggerClassType.
        /// </summary>
        public ModLogicTrigger() {
            m_type = ModTriggerType.None;
        }

        public ModLogicTrigger(ModTriggerType type) {
            m_type = type;
        }

        // ReSharper disable Unity.PerformanceAnalysis
        public void Setup(IEventReceiver owner, ushort localTriggerIndex) {
            // Execute, RunActionsLocal and QueueActionLocal all refuse to work until this line has
            // run.
            m_owner = owner;
            m_localTriggerIndex = localTriggerIndex;
            m_isSetup = true;
        }
        
        /// <summary>
        /// Reuses the runner for this seed or creates one over the current actions array, then
        /// starts it. A later event with the same seed goes to the existing runner, which keeps the
        /// event it was created with.
        /// </summary>
        public void RunActionsLocal(ModEvent modEvent) {
            if (!IsSetup) {
                Debug.LogError($"Trigger {GetType()} TriggerType: {m_type} has not been setup. Not running actions.");
                return;
            }
            
            if(!m_modActionRunners.ContainsKey(modEvent.Seed)) {
                m_modActionRunners[modEvent.Seed] = new ModActionRunner(m_actions, modEvent, m_localTriggerIndex, modEvent.Seed);
            }
            
            IsRunningActions = true;
            // Any earlier handler is taken off first, so a reused runner holds only one.
            m_modActionRunners[modEvent.Seed].OnFinishedRunningActions -= RemoveActionRunner;
            m_modActionRunners[modEvent.Seed].OnFinishedRunningActions += RemoveActionRunner;
            m_modActionRunners[modEvent.Seed].RunActions();
        }

        /// <summary>
        /// Queues one action by index on the seed's runner without starting it. Only a
        /// SpawnPrefabActionEvent is passed along with the index; other events use the overload
        /// that takes the index alone.
        /// </summary>
        public void QueueActionLocal(ModEvent modEvent, ushort actionIndex) {
            if(!IsSetup) {
                Debug.LogError($"Trigger {GetType()} TriggerType: {m_type} has not been setup. Not queueing action.");
                return;
            }
            
            if (!m_modActionRunners.ContainsKey(modEvent.Seed)) {
                m_modActionRunners[modEvent.Seed] = new ModActionRunner(m_actions, modEvent, m_localTriggerIndex, modEvent.Seed);
            }

            if (modEvent is SpawnPrefabActionEvent) {
                m_modActionRunners[modEvent.Seed].QueueAction(actionIndex, modEvent);
              
            }
            else {
                m_modActionRunners[modEvent.Seed].QueueAction(actionIndex);
            }
        }

        /// <summary>
        /// The int received is used as the dictionary key, so it must be a seed stored in
        /// m_modActionRunners, or the indexer throws KeyNotFoundException. Removing the handler
        /// before removing the entry stops the runner's event from keeping a delegate to this
        /// trigger.
        /// </summary>
        private void RemoveActionRunner(int runnerIndex) {
            IsRunningActions = false;
            m_modActionRunners[runnerIndex].OnFinishedRunningActions -= RemoveActionRunner;
            m_modActionRunners.Remove(runnerIndex);
        }

        /// <summary>
        /// Calls Execute with no filtering from OnEvent, but still needs Setup.
        /// </summary>
        public void ForceExecute(ModEvent eventInfo) {
            Execute(eventInfo);
        }

        // ReSharper disable Unity.PerformanceAnalysis
        protected void Execute(ModEvent eventInfo) {
            
            // Nothing runs here directly: the trigger index and event go to the board with true as
            // the last argument.
            if(!IsSetup) {
                Debug.LogError($"Trigger {GetType()} has not been setup. Not running actions.");
                return;
            }

            // A null or empty actions array skips the board call completely.
            if (m_actions != null && m_actions.Length > 0) {
                GameManager.Board.ExecuteTriggerAndRelayEvent(m_localTriggerIndex, eventInfo, true);
            }
        }

        // ReSharper disable Unity.PerformanceAnalysis
        public virtual void OnEvent(ModEvent info) {}

        // ReSharper disable Unity.PerformanceAnalysis
        public virtual void OnStart() { }

        // ReSharper disable Unity.PerformanceAnalysis
        public virtual void OnEnable() { }

        // ReSharper disable Unity.PerformanceAnalysis
        public virtual void OnDisable() { }

        // ReSharper disable Unity.PerformanceAnalysis
        public virtual void OnUpdate() { }

        // ReSharper disable Unity.PerformanceAnalysis
        public virtual ModLogicTrigger GetShallowCopy() {
            // Makes a new instance of the class mapped from m_type and gives it the same index and
            // actions array. If no class is mapped, CreateInstance returns this object, so the
            // result is the original itself.
            ModLogicTrigger trigger = CreateInstance(m_type);
            trigger.LocalTriggerIndex = m_localTriggerIndex;
            trigger.Actions = m_actions;
            return trigger;
        }
		
        // ReSharper disable Unity.PerformanceAnalysis
        public virtual void DrawInspector() { }

        // ReSharper disable Unity.PerformanceAnalysis
        public ModLogicTrigger CreateInstance(ModTriggerType type) {
            // Activator.CreateInstance needs a public parameterless constructor, and each class
            // mapped below has one.
            Type classType = GetTriggerClassType(type);

            return classType != null ? (ModLogicTrigger) Activator.CreateInstance(classType) : this;
        }

        // ReSharper disable Unity.PerformanceAnalysis
        public static Type GetTriggerClassType(ModTriggerType type) {
            // An unmapped type logs an error and returns null; CreateInstance falls back to this
            // in that case.
            switch (type) {
                case ModTriggerType.None: return typeof(ModLogicTrigger);	
                case ModTriggerType.Start: return typeof(StartTrigger);
                case ModTriggerType.Enable: return typeof(OnEnableTrigger);
                case ModTriggerType.Hit: return typeof(HitTrigger);
                case ModTriggerType.WeaponHit: return typeof(WeaponHitTrigger);
                case ModTriggerType.Timer: return typeof(TimerTrigger);
                case ModTriggerType.Update: return typeof(UpdateTrigger);
                case ModTriggerType.BoardSpace: return typeof(BoardSpaceTrigger);
				case ModTriggerType.RoundStart: return typeof(RoundStartTrigger);
				case ModTriggerType.RoundEnd: return typeof(RoundEndTrigger);
                default:
                    Debug.LogError($"Trigger {type} has no implementation");
                    return null;
            }
        }

        /// <summary>
        /// RunDuration values add up as a running total, and each action's AdditionalDelayDuration
        /// counts from that total; the result is the latest end point. For example, (run 1, delay
        /// 3) then (run 2, delay 0) end at 4 and 3, so the result is 4. An empty actions array
        /// returns 0.
        /// </summary>
        public virtual float GetExecutionTime(ModEvent modEvent) {
            float additionalDurationTotal = 0;
            float longestDelayedRunningDurationTotal = 0;

            for (var i = 0; i < m_actions.Length; i++)
            {
                // CurrentActionIndex is set before GetActionRandomness is read. It changes the
                // caller's event and stays at the last index after the loop.
                modEvent.CurrentActionIndex = i;
                
                ModActionExecutionTime executionTime = m_actions[i].GetExecutionTime(modEvent.GetActionRandomness());
                additionalDurationTotal += executionTime.RunDuration;

                float longestDelayedRunningDuration = additionalDurationTotal +
                                                      executionTime.AdditionalDelayDuration;

                longestDelayedRunningDurationTotal = Mathf.Max(longestDelayedRunningDurationTotal,
                    longestDelayedRunningDuration);

                // This only changes the result when AdditionalDelayDuration is negative, and it
                // keeps the result from falling below the summed run time.
                longestDelayedRunningDurationTotal = Mathf.Max(longestDelayedRunningDurationTotal,
                    additionalDurationTotal);
            }

            return longestDelayedRunningDurationTotal;
        }
    }
}

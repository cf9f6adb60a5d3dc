using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELLAVIO.Net;

namespace ModSystem.Logic
{
    /// <summary>
    /// Runs the actions of one trigger for one event, in order, waiting on each action that runs as
    /// a coroutine. Each action runs where its run mode says: on every peer, only on the server, or
    /// only where the event started. Actions relayed by the server arrive through QueueAction and
    /// run in the order they arrive.
    /// </summary>
    public class ModActionRunner
    {
        private readonly ModAction[] m_actions;
        private readonly ModEvent m_modEvent;
        private readonly ushort m_triggerIndex;
        private readonly int m_runnerIndex;

        private readonly Queue<KeyValuePair<ushort, ModEvent>> m_queuedActions = new Queue<KeyValuePair<ushort, ModEvent>>();
        private bool m_isRunningQueue;

        /// <summary>
        /// Raised with the runner's index (the event seed) once every action has run.
        /// </summary>
        public event Action<int> OnFinishedRunningActions;

        public ModActionRunner(ModAction[] actions, ModEvent modEvent, ushort triggerIndex, int runnerIndex)
        {
            m_actions = actions;
            m_modEvent = modEvent;
            m_triggerIndex = triggerIndex;
            m_runnerIndex = runnerIndex;
        }

        public void RunActions()
        {
            GameManager.DoCoroutine(RunActionsRoutine());
        }

        /// <summary>
        /// Runs one action that another peer relayed, after the actions queued before it.
        /// </summary>
        public void QueueAction(ushort actionIndex)
        {
            QueueAction(actionIndex, m_modEvent);
        }

        /// <summary>
        /// Runs one relayed action with the event that came with it (a spawn event carries the
        /// server's positions).
        /// </summary>
        public void QueueAction(ushort actionIndex, ModEvent modEvent)
        {
            ModNetworkEventLogger.AddLog(modEvent, m_triggerIndex, actionIndex, ModNetworkEventLogType.QueueingAction);
            m_queuedActions.Enqueue(new KeyValuePair<ushort, ModEvent>(actionIndex, modEvent));
            if (!m_isRunningQueue)
            {
                m_isRunningQueue = true;
                GameManager.DoCoroutine(RunQueueRoutine());
            }
        }

        private IEnumerator RunActionsRoutine()
        {
            for (int i = 0; i < m_actions.Length; i++)
            {
                ModAction action = m_actions[i];
                if (!ShouldRunHere(action))
                {
                    continue;
                }
                YieldInstruction wait = ExecuteAction(action, i, m_modEvent);
                if (action.ActionRunMode == ModActionRunMode.ServerRelay && NetSystem.IsConnected)
                {
                    RelayAction(action, (ushort)i);
                }
                if (action.IsCoroutine() && wait != null)
                {
                    yield return wait;
                }
            }

            while (m_isRunningQueue)
            {
                yield return null;
            }

            OnFinishedRunningActions?.Invoke(m_runnerIndex);
        }

        private IEnumerator RunQueueRoutine()
        {
            while (m_queuedActions.Count > 0)
            {
                KeyValuePair<ushort, ModEvent> queued = m_queuedActions.Dequeue();
                ModAction action = m_actions[queued.Key];
                YieldInstruction wait = ExecuteAction(action, queued.Key, queued.Value);
                if (action.IsCoroutine() && wait != null)
                {
                    yield return wait;
                }
            }
            m_isRunningQueue = false;
        }

        private YieldInstruction ExecuteAction(ModAction action, int actionIndex, ModEvent modEvent)
        {
            // Each action draws its randomness from the event seed and its own index, so every
            // peer gets the same values.
            modEvent.CurrentActionIndex = actionIndex;
            ModNetworkEventLogger.AddLog(modEvent, m_triggerIndex, actionIndex, ModNetworkEventLogType.RunningAction);
            return action.Execute(modEvent);
        }

        /// <summary>
        /// Sends an action the server ran to the clients. A spawn whose targets' positions count
        /// sends them along, so the clients spawn where the server did.
        /// </summary>
        private void RelayAction(ModAction action, ushort actionIndex)
        {
            ModEvent relayEvent = m_modEvent;
            SpawnPrefabAction spawnAction = action as SpawnPrefabAction;
            if (spawnAction != null && spawnAction.ShouldNetworkTargetPositions())
            {
                relayEvent = new SpawnPrefabActionEvent
                {
                    Seed = m_modEvent.Seed,
                    Source = m_modEvent.Source,
                    Receiver = m_modEvent.Receiver,
                    Positions = spawnAction.GetPositions(m_modEvent),
                    OrientationEulers = spawnAction.GetOrientationEuler(m_modEvent)
                };
                relayEvent.CurrentActionIndex = actionIndex;
            }
            GameManager.Board.RelayActionEvent(m_triggerIndex, actionIndex, relayEvent);
        }

        /// <summary>
        /// Actions run by the server alone reach the clients, when relayed, through QueueAction.
        /// </summary>
        private bool ShouldRunHere(ModAction action)
        {
            switch (action.ActionRunMode)
            {
                case ModActionRunMode.ServerRelay:
                case ModActionRunMode.ServerNoRelay:
                    return NetSystem.IsServer;
                case ModActionRunMode.Origin:
                    return m_modEvent.IsOrigin;
                default:
                    return true;
            }
        }
    }
}

// Stand-in for UnityEngine's AsyncOperation (the engine is not here).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;
        internal bool m_allowSceneActivation = true;
        // The scene a scene load made (once activated).
        internal int m_sceneHandle;
        // Called once per frame by the runtime until the operation is done.
        internal Action<AsyncOperation> m_onFrame;
        private Action<AsyncOperation> m_completed;

        public bool isDone { get { return m_isDone; } }

        public float progress { get { return m_progress; } }

        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get { return m_allowSceneActivation; }
            set { m_allowSceneActivation = value; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_isDone)
                    value(this);
                else
                    m_completed += value;
            }
            remove { m_completed -= value; }
        }

        // Marks the operation done and raises completed.
        internal void Complete()
        {
            if (m_isDone)
                return;
            m_isDone = true;
            m_progress = 1f;
            Action<AsyncOperation> handlers = m_completed;
            m_completed = null;
            if (handlers != null)
            {
                try { handlers(this); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Registers the operation with the runtime so that onFrame runs every frame until it completes.
        internal void Drive(Action<AsyncOperation> onFrame)
        {
            m_onFrame = onFrame;
            AsyncOperationRunner.Add(this);
        }
    }
}

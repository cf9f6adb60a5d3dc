// Stand-in for the Addressables package's SceneInstance (the package is not here).
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public partial struct SceneInstance
    {
        internal AsyncOperation m_Operation;

        internal SceneInstance(AsyncOperation operation)
        {
            m_Operation = operation;
        }

        public Scene Scene
        {
            get { return m_Operation != null ? new Scene(m_Operation.m_sceneHandle) : default(Scene); }
        }

        public AsyncOperation ActivateAsync()
        {
            if (m_Operation != null)
                m_Operation.allowSceneActivation = true;
            return m_Operation;
        }

        public override int GetHashCode()
        {
            return m_Operation != null ? m_Operation.GetHashCode() : 0;
        }

        /// <summary>
        /// Compares the operations here; the package compares the scenes instead.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is SceneInstance && ReferenceEquals(((SceneInstance)obj).m_Operation, m_Operation);
        }
    }
}

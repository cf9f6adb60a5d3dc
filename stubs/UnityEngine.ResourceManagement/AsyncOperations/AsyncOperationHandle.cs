// Stand-in for the Addressables package's AsyncOperationHandle (the package is not here).
using System;
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public partial struct AsyncOperationHandle : IEnumerator, IEquatable<AsyncOperationHandle>
    {
        internal ResourceOperation m_InternalOp;
        internal int m_Version;

        internal AsyncOperationHandle(ResourceOperation op)
        {
            m_InternalOp = op;
            m_Version = op != null ? op.m_version : 0;
        }

        internal ResourceOperation ValidOp
        {
            get { return m_InternalOp != null && m_InternalOp.m_version == m_Version ? m_InternalOp : null; }
        }

        public bool IsValid()
        {
            return ValidOp != null;
        }

        public bool IsDone
        {
            get { ResourceOperation op = ValidOp; return op != null && op.m_isDone; }
        }

        public object Result
        {
            get { ResourceOperation op = ValidOp; return op != null ? op.m_result : null; }
        }

        public AsyncOperationStatus Status
        {
            get { ResourceOperation op = ValidOp; return op != null ? op.m_status : AsyncOperationStatus.None; }
        }

        public float PercentComplete
        {
            get { ResourceOperation op = ValidOp; return op != null ? op.PercentComplete : 0f; }
        }

        public event Action<AsyncOperationHandle> Completed
        {
            add
            {
                ResourceOperation op = ValidOp;
                if (op == null)
                    return;
                AsyncOperationHandle self = this;
                Action<AsyncOperationHandle> handler = value;
                op.AddCompleted(value, () => handler(self));
            }
            remove
            {
                ResourceOperation op = ValidOp;
                if (op != null)
                    op.RemoveCompleted(value);
            }
        }

        public object WaitForCompletion()
        {
            ResourceOperation op = ValidOp;
            if (op == null)
                return null;
            op.WaitForCompletion();
            return op.m_result;
        }

        public override int GetHashCode()
        {
            return m_InternalOp == null ? 0 : m_InternalOp.GetHashCode() * 17 + m_Version;
        }

        public override bool Equals(object obj)
        {
            return obj is AsyncOperationHandle && Equals((AsyncOperationHandle)obj);
        }

        public bool Equals(AsyncOperationHandle other)
        {
            return m_Version == other.m_Version && ReferenceEquals(m_InternalOp, other.m_InternalOp);
        }

        object IEnumerator.Current { get { return Result; } }

        bool IEnumerator.MoveNext()
        {
            return !IsDone && IsValid();
        }

        void IEnumerator.Reset()
        {
        }
    }
}

// Stand-in for the Addressables package's AsyncOperationHandle (the package is not here).
using System;
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public partial struct AsyncOperationHandle : IEnumerator, IEquatable<AsyncOperationHandle>
    {
        internal ResourceOperation m_op;
        internal int m_opVersion;

        internal AsyncOperationHandle(ResourceOperation op)
        {
            m_op = op;
            m_opVersion = op != null ? op.m_version : 0;
        }

        /// <summary>
        /// A stale or empty handle gives quiet defaults here; the package throws when an invalid
        /// handle is used.
        /// </summary>
        internal ResourceOperation ValidOp
        {
            get { return m_op != null && m_op.m_version == m_opVersion ? m_op : null; }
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

        // Two handles are equal when they point at the same operation in the same life.
        public override int GetHashCode()
        {
            return HashCode.Combine(m_op, m_opVersion);
        }

        public override bool Equals(object obj)
        {
            return obj is AsyncOperationHandle other && Equals(other);
        }

        public bool Equals(AsyncOperationHandle other)
        {
            return ReferenceEquals(m_op, other.m_op) && m_opVersion == other.m_opVersion;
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

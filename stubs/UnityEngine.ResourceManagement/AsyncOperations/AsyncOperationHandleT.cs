// Stand-in for the Addressables package's AsyncOperationHandle<TObject> (the package is not here).
using System;
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public partial struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
    {
        internal ResourceOperation m_op;
        internal int m_opVersion;

        internal AsyncOperationHandle(ResourceOperation op)
        {
            m_op = op;
            m_opVersion = op != null ? op.m_version : 0;
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> obj)
        {
            return new AsyncOperationHandle(obj.m_op) { m_opVersion = obj.m_opVersion };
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

        public TObject Result
        {
            get
            {
                ResourceOperation op = ValidOp;
                if (op == null || op.m_result == null)
                    return default(TObject);
                return op.m_result is TObject ? (TObject)op.m_result : default(TObject);
            }
        }

        public AsyncOperationStatus Status
        {
            get { ResourceOperation op = ValidOp; return op != null ? op.m_status : AsyncOperationStatus.None; }
        }

        public float PercentComplete
        {
            get { ResourceOperation op = ValidOp; return op != null ? op.PercentComplete : 0f; }
        }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                ResourceOperation op = ValidOp;
                if (op == null)
                    return;
                AsyncOperationHandle<TObject> self = this;
                Action<AsyncOperationHandle<TObject>> handler = value;
                op.AddCompleted(value, () => handler(self));
            }
            remove
            {
                ResourceOperation op = ValidOp;
                if (op != null)
                    op.RemoveCompleted(value);
            }
        }

        public TObject WaitForCompletion()
        {
            ResourceOperation op = ValidOp;
            if (op == null)
                return default(TObject);
            op.WaitForCompletion();
            return Result;
        }

        // Two handles are equal when they point at the same operation in the same life.
        public override int GetHashCode()
        {
            return HashCode.Combine(m_op, m_opVersion);
        }

        public override bool Equals(object obj)
        {
            return obj is AsyncOperationHandle<TObject> other && Equals(other);
        }

        public bool Equals(AsyncOperationHandle<TObject> other)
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

// Stand-in for the Addressables package's AsyncOperationHandle<TObject> (the package is not here).
using System;
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public partial struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
    {
        internal ResourceOperation m_InternalOp;
        internal int m_Version;

        internal AsyncOperationHandle(ResourceOperation op)
        {
            m_InternalOp = op;
            m_Version = op != null ? op.m_version : 0;
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> obj)
        {
            AsyncOperationHandle handle = new AsyncOperationHandle(obj.m_InternalOp);
            handle.m_Version = obj.m_Version;
            return handle;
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

        public override int GetHashCode()
        {
            return m_InternalOp == null ? 0 : m_InternalOp.GetHashCode() * 17 + m_Version;
        }

        public override bool Equals(object obj)
        {
            return obj is AsyncOperationHandle<TObject> && Equals((AsyncOperationHandle<TObject>)obj);
        }

        public bool Equals(AsyncOperationHandle<TObject> other)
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

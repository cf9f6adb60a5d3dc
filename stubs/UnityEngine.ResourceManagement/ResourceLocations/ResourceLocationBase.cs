// Stand-in for the Addressables package's ResourceLocationBase (the package is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public partial class ResourceLocationBase : IResourceLocation
    {
        private readonly string m_Name;
        private readonly string m_Id;
        private readonly string m_ProviderId;
        private readonly List<IResourceLocation> m_Dependencies;
        private readonly Type m_Type;

        public ResourceLocationBase(string name, string id, string providerId, Type t, params IResourceLocation[] dependencies)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            m_Name = name;
            m_Id = id;
            m_ProviderId = providerId;
            m_Type = t == null ? typeof(object) : t;
            m_Dependencies = new List<IResourceLocation>(dependencies ?? new IResourceLocation[0]);
        }

        public string InternalId { get { return m_Id; } }

        public string ProviderId { get { return m_ProviderId; } }

        public IList<IResourceLocation> Dependencies { get { return m_Dependencies; } }

        public bool HasDependencies { get { return m_Dependencies.Count > 0; } }

        public object Data { get; set; }

        public string PrimaryKey { get; set; }

        /// <summary>
        /// Always 0 here, unlike the package, which derives it from the dependencies, so Hash
        /// ignores them too.
        /// </summary>
        public int DependencyHashCode { get { return 0; } }

        public Type ResourceType { get { return m_Type; } }

        public int Hash(Type t)
        {
            return (m_Id.GetHashCode() * 31 + (t == null ? 0 : t.GetHashCode())) * 31 + 0;
        }

        public override string ToString()
        {
            return m_Id;
        }
    }
}

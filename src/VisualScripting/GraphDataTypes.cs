/*
 * Defines the serializable descriptors that name a type by namespace and name, together with its
 * icon settings. BaseDataType adds a guid, a type class and search folders. It resolves the
 * runtime Type on demand and caches it in systemType, which is not serialized. Either the
 * SystemType getter or Initialize fills that cache. Initialize additionally logs an error when the
 * name cannot be resolved.
 */
using System;
using UnityEngine;
using System.Linq;

namespace VisualScripting
{
    // serialized classes used for json

    [Serializable]
    public class AutomaticDataType
    {
        public string typeNamespace;
        public string typeName;
        public string simpleTypeName;
        public string folder = "";
        /// <summary>
        /// The field initializer runs before the constructor body, so the body's check always sees
        /// Empty and a new construction always gets a fresh guid.
        /// </summary>
        public SerializableGuid guid = SerializableGuid.Empty;
        public bool typeOnly;
        public bool isInternal;
        public IconType icon = IconType.Arrows;
        public IconColor iconCol;
        [NonSerialized]
        public bool toggle;

        public string QualifiedTypeName
        {
            get
            {
                return typeNamespace + "." + typeName;
            }
        }

        public AutomaticDataType()
        {
            if (guid == SerializableGuid.Empty)
            {
                guid = SerializableGuid.NewGuid();
            }
        }
    }

    [Serializable]
    public class AutomaticClass
    {
        public string typeNamespace;
        public string typeName;
        public IconType icon = IconType.Arrows;
        public IconColor iconCol;
        [NonSerialized]
        public bool toggle;

        public string QualifiedTypeName
        {
            get
            {
                return typeNamespace + "." + typeName;
            }
        }
    }

    //==================================
    // DATA TYPE DEFINITION
    //=================================

    [Serializable]
    public class BaseDataType
    {
        public string typeNamespace;
        public string typeName;
        public string simpleTypeName;
        public string folder = "";
        public string memberFolder = "";
        public SerializableGuid guid;
        public bool typeOnly;
        public bool isInternal;
        public DataTypeClass typeClass;
        public IconType icon = IconType.Arrows;
        public IconColor iconCol;

        /// <summary>
        /// Cached runtime type. It is filled by SystemType or Initialize and compared directly by
        /// GraphDefinitionSystem after registration.
        /// </summary>
        [NonSerialized]
        public Type systemType;

        [NonSerialized]
        public bool toggle;

        /// <summary>
        /// Built in GraphDefinitionSystem.LoadGraphNodeDetails from visible variants that have a
        /// non-flow output slot whose type equals or derives from this type; nodesWithInput is
        /// built the same way from input slots.
        /// </summary>
        [NonSerialized]
        public FilterFolder nodesWithOutput;

        [NonSerialized]
        public FilterFolder nodesWithInput;

        public string IconString
        {
            get
            {
                return EditorIcons.GetIconString(iconCol, icon);
            }
        }

        public Type SystemType
        {
            get
            {
                // A failed lookup leaves the cache null, so every later access retries the
                // resolution.
                if(systemType == null)
                {
                    systemType = TypeHelper.GetTypeFromName(QualifiedTypeName);
                }
                return systemType;
            }
        }

        public string QualifiedTypeName
        {
            get
            {
                // An empty namespace yields the bare name: "" with "Int32" gives "Int32", while
                // "System" with "Int32" gives "System.Int32".
                if(typeNamespace == "")
                {
                    return typeName;
                }
                return typeNamespace + "." + typeName;
            }
        }

        public BaseDataType()
        {
        }

        /// <summary>
        /// Registration calls this through GraphDefinitionSystem.AddDataType.
        /// </summary>
        public void Initialize()
        {
            if (systemType == null)
            {
                systemType = TypeHelper.GetTypeFromName(QualifiedTypeName);
                if(systemType == null)
                {
                    Debug.LogError("Unable to get type from name " + QualifiedTypeName);
                }
            }
        }
    }

}

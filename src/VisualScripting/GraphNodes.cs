using System;
using UnityEngine;
using System.Linq;
using System.IO;

namespace VisualScripting
{
    //The node data seems a bit scuffed but was mostly contrived so that users could add their own data.
    //its clunky but getting a list of all of the nodes from enums is pretty impossible because of type handling stuff
    //and bread and butter is adding custom methods with custom names inside modules. REALLY hope youll just make modules.
    [Serializable]
    //should this still have a custom editor? not really, but it could improve the presentation somewhat
    public class NodeDetails : IComparable<NodeDetails>
    {
        public bool enabled = true;
        //needs a rename at some point because unique name doesnt describe what it does any more

        // name used in search menu and recreating guids
        public string uniqueName = "";

        // information about what function to call or other data for code generation. with specific types this can be left empty.
        public string typeNamespace = ""; //unused? only used in the very old node definition system where you could define custom node functions
        public string targetTypeName = "";
        public string targetMemberName = "";
        // information for drawing ui
        public string uiTypeName = "";
        public string uiMemberName = "";

        public NodeType nodeType;

        // folder which this node resides in the search menu
        public string folder;

        public string generatorClass = "";
        public string implementationClass = "";
        public IconType iconType = IconType.Arrows;
        public IconColor iconCol;
        public SerializableGuid guid = SerializableGuid.Empty;

		//visibility option mostly used for user nodes
        public SlotSearchVisibility searchVisibility;

        //would only for the most heinous of nodes need more than one instance in the code.
        //mostly used for preview node, which might benefit from multiple instances. might not.
        public int maxNodes;

        // usually not needed, mostly internally removed system nodes.
        //unrelated to the visibility property
        public bool removeable = true;

        [UnityEngine.HideInInspector]
        public bool userNode;
        //=================

        [NonSerialized]
        public bool foldout;

        private bool isUsed;
        private bool errorInCreation;

        public NodeDetails()
        {
            // Each new node gets a fresh GUID; deserialized data then writes the stored one over
            // it.
            guid = Guid.NewGuid();
        }

        public bool IsUsed
        {
            get
            {
                return isUsed;
            }
            set
            {
                isUsed = value;
            }
        }

        public bool ErrorInCreation
        {
            get
            {
                return errorInCreation;
            }
            set
            {
                errorInCreation = value;
            }
        }

        public string QualifiedTypeName
        {
            get
            {
                if (typeNamespace == "")
                {
                    return targetTypeName;
                }
                return typeNamespace + "." + targetTypeName;
            }
        }

        /// <summary>
        /// Used for list sorting inspector
        /// </summary>
        public int CompareTo(NodeDetails other)
        {
            if (nodeType == other.nodeType)
            {
                return 0;
            }
            else if (nodeType == NodeType.Constant)
            {
                return -1;
            }
            else if (other.nodeType == NodeType.Constant)
            {
                return 1;
            }

            return 0;
        }

        //======================
        //EDITOR STUFF
        //======================


        public string IconString
        {
            get
            {
                return EditorIcons.GetIconString(iconCol, iconType);
            }
        }
    }

    /// <summary>
    /// I guess this class is used for two seperate things. One is to represent the type of the nodevariant but it can also be instantiated by being used as a backup for the type?
    /// anyway the type is what matters.
    /// </summary>
    [Serializable]
    public class NodeVariantDetails
    {
        //used for looking up base node in global lookup
        public SerializableGuid baseNodeGuid;

        // more specific data for searching, used mostly for displaying only relevant nodes when adding a slot
        public GraphSlotDetails[] slots;

        //used during node creation
        [NonSerialized]
        public bool errorInCreation;

        // not neccesary, just for convenience and cached instance
        [NonSerialized]
        public NodeDetails baseNode;
        private bool isUsed;

        public bool IsUsed
        {
            get
            {
                return isUsed;
            }
            set
            {
                isUsed = value;
            }
        }

        //only used in a custom node def editor used in the past
        public string uiTargetSignature = "";

        /// <summary>
        /// Returns null when no slot matches; throws if slots is null.
        /// </summary>
        public GraphSlotDetails GetSlotWithGUID(SerializableGuid guid)
        {
            foreach (GraphSlotDetails slot in slots)
            {
                if (slot.slotGUID == guid)
                {
                    return slot;
                }
            }
            return null;
        }

    }

    /// <summary>
    /// Represents a typically static slot within a graph, both seen in search window but also as distictly coded slots in the visual scripting graph
    /// </summary>
    [Serializable]
    public class GraphSlotDetails
    {
        public bool isFlow;
        public SlotType slotType;
        public bool hideLabel;
        public string name = "";
        public SerializableGuid dataType = SerializableGuid.Empty;
        public SerializableGuid slotGUID = SerializableGuid.Empty;

        [NonSerialized]
        public bool foldout;

        [NonSerialized]
        public bool isUsed;

        /// <summary>
        /// Each new slot gets its own GUID; loaded data writes the stored one over it.
        /// </summary>
        public GraphSlotDetails()
        {
            slotGUID = Guid.NewGuid();
        }


        /// <summary>
        /// Field order is the wire format and must match ReadCustomSlot: name, flow flag, type GUID
        /// string, slot type byte.
        /// </summary>
        public void WriteCustomSlot(BinaryWriter stream)
        {
            stream.Write(name);
            stream.Write(isFlow);
            stream.Write(dataType.ToString());
            // Slot type is written as one byte, so its values must fit in 0 to 255.
            stream.Write((byte)slotType);
        }

        //so you read the guid but never use it or make really sure if its been used before. seems iffy
        public string ReadCustomSlot(BinaryReader stream)
        {
            // Reads in the same order WriteCustomSlot writes; the slot GUID itself is not stored.
            name = stream.ReadString();
            isFlow = stream.ReadBoolean();
            string guid = stream.ReadString();
            // Throws when the stored string is not a valid GUID.
            dataType = new SerializableGuid(new Guid(guid));
            slotType = (SlotType)stream.ReadByte();
            return guid;
        }
    }

    /// <summary>
    /// Represents a list of node types
    /// </summary>
    [CreateAssetMenu(fileName = "GraphNodeList", menuName = "VisualScripting/GraphNodeList")]
    public class NodeList : ScriptableObject
    {
        [UnityEngine.SerializeReference]
        public NodeDetails[] nodes;
    }

    /// <summary>
    /// Represents a list of node variants
    /// </summary>
    [CreateAssetMenuAttribute(fileName = "GraphNodeVariantList", menuName = "VisualScripting/GraphNodeVariantList")]
    public class NodeVariantList : ScriptableObject
    {
        [UnityEngine.SerializeReference]
        public NodeVariantDetails[] nodeVariants;
    }
}

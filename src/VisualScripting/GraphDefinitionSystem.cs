/*
 * Keeps the global registry of node definitions, node variants and data type descriptors, which is
 * loaded from three Resources assets when the lazily created singleton is first accessed. Load
 * order matters: data types are registered and resolved first, then nodes, then variants, which
 * look up their base node by guid and are dropped if it is missing. After that, each data type
 * gets folders of visible variants whose input or output slots match it, and two shared folders
 * collect variants with flow inputs or outputs. Lookups return null on a miss, except
 * GetTypeColor, which falls back to white.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VisualScripting
{
    /// <summary>
    /// Class which contains methods to query node, variant, and datatype lists. Several methods are getters for accessing folders and their properties.
    /// </summary>
    public class GraphDefinitionSystem
    {
        //==========================================
        // ROOT FOLDERS AND FILTER FOLDERS
        //==========================================

        private static GraphDefinitionSystem m_instance;

        /// <summary>
        /// Search tree of variants whose base node is not Never-visible. AddVariant places entries
        /// here and RemoveVariant takes them out.
        /// </summary>
        private FilterFolder m_rootFolder;
        /// <summary>
        /// Search tree of data types; internal types are registered but never placed here.
        /// </summary>
        private FilterFolder m_dataTypesRootFolder;
        /// <summary>
        /// PlaceNode is called once per matching flow slot, so a variant with several flow inputs
        /// is placed several times.
        /// </summary>
        private FilterFolder m_nodesWithFlowInput;
        private FilterFolder m_nodesWithFlowOutput;

        /// <summary>
        /// Static and keyed by GraphDataType instance, so it is shared by every registry instance.
        /// </summary>
        private static Dictionary<GraphDataType, Color> m_typeColors = new Dictionary<GraphDataType, Color>();

        public FilterFolder NodesRootFolder
        {
            get
            {
                return m_rootFolder;
            }
        }

        public FilterFolder DataTypesRootFolder
        {
            get
            {
                return m_dataTypesRootFolder;
            }
        }

        public FilterFolder NodesWithFlowInput
        {
            get
            {
                return m_nodesWithFlowInput;
            }
        }

        public FilterFolder NodesWithFlowOutput
        {
            get
            {
                return m_nodesWithFlowOutput;
            }
        }

        //=========================================

        public static GraphDefinitionSystem instance
        {
            get
            {
                // The first access constructs the instance, and the constructor performs the whole
                // asset load.
                if (m_instance == null)
                {
                    m_instance = new GraphDefinitionSystem();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Keyed by NodeDetails.guid. AddNode keeps the first entry for a guid.
        /// </summary>
        private Dictionary<SerializableGuid, NodeDetails> m_nodes = new Dictionary<SerializableGuid, NodeDetails>();
        /// <summary>
        /// A plain list with no duplicate check; AddVariant only appends variants whose base node
        /// resolved.
        /// </summary>
        private List<NodeVariantDetails> m_nodeVariants = new List<NodeVariantDetails>();
        /// <summary>
        /// Keyed by BaseDataType.guid. AddDataType lets a later entry with the same guid replace
        /// the earlier one.
        /// </summary>
        private Dictionary<SerializableGuid, BaseDataType> m_dataTypes = new Dictionary<SerializableGuid, BaseDataType>();

        public GraphDefinitionSystem()
        {
            LoadGraphNodeDetails();
        }

        public List<NodeDetails> GetAllNodes()
        {
            // Builds a new list, so callers can change it without touching the registry.
            List<NodeDetails> list = new List<NodeDetails>();

            foreach (KeyValuePair<SerializableGuid, NodeDetails> kvp in m_nodes)
            {
                list.Add(kvp.Value);
            }
            return list;
        }

        public List<NodeVariantDetails> GetAllNodeVariants()
        {
            // Returns the live list, so a caller that changes it changes the registry itself.
            return m_nodeVariants;
        }

        public List<BaseDataType> GetAllDataTypes()
        {
            List<BaseDataType> list = new List<BaseDataType>();

            foreach (KeyValuePair<SerializableGuid, BaseDataType> kvp in m_dataTypes)
            {
                list.Add(kvp.Value);
            }
            return list;
        }

        public List<NodeDetails> GetNodesOfType(NodeType type)
        {
            List<NodeDetails> list = new List<NodeDetails>();

            foreach (KeyValuePair<SerializableGuid, NodeDetails> kvp in m_nodes)
            {
                if (kvp.Value.nodeType == type)
                {
                    list.Add(kvp.Value);
                }
            }
            return list;
        }

        //Get stuff -----------------------------------------------

        public NodeDetails GetNodeFromGUID(SerializableGuid guid)
        {
            NodeDetails foundNode = null;
            // On a miss, TryGetValue writes null to foundNode.
            m_nodes.TryGetValue(guid, out foundNode);
            return foundNode;
        }

        public NodeDetails GetNodeWithName(string uniqueName)
        {
            // Linear scan that returns the first match in dictionary enumeration order.
            foreach (KeyValuePair<SerializableGuid, NodeDetails> kvp in m_nodes)
            {
                if (kvp.Value.uniqueName == uniqueName)
                {
                    return kvp.Value;
                }
            }

            return null;
        }

        public NodeVariantDetails GetVariantWithName(string uniqueName)
        {
            foreach (NodeVariantDetails details in m_nodeVariants)
            {
                // baseNode is non-null here because AddVariant only stores variants whose base
                // node resolved.
                if (details.baseNode.uniqueName == uniqueName)
                {
                    return details;
                }
            }
            return null;
        }

        public NodeVariantDetails GetVariantWithGUID(SerializableGuid guid)
        {
            foreach (NodeVariantDetails details in m_nodeVariants)
            {
                if (details.baseNode.guid == guid)
                {
                    return details;
                }
            }
            return null;
        }

        public BaseDataType GetDataTypeFromGUID(SerializableGuid guid)
        {
            BaseDataType foundType = null;
            m_dataTypes.TryGetValue(guid, out foundType);
            return foundType;
        }

        /// <summary>
        /// Returns white when the type is missing.
        /// </summary>
        public Color GetTypeColor(GraphDataType type)
        {
            Color col = Color.white;
            // On a miss, TryGetValue writes default(Color), which is all zeros (transparent
            // black), so white must be reassigned. A null key throws ArgumentNullException from
            // the dictionary.
            if (!m_typeColors.TryGetValue(type, out col))
            {
                col = Color.white;
            }
            return col;
        }

        //Add data -------------------------------------

        public void AddDataType(BaseDataType baseType)
        {
            //==============================
            // seems to be used when adding new types which refer to existing ones. can be considered for removal.
            if (m_dataTypes.ContainsKey(baseType.guid))
            {
                // A replacement skips Initialize and folder placement, so the search folder still
                // holds the earlier object and the new one's systemType resolves only on access.
                m_dataTypes[baseType.guid] = baseType;
                return;
            }
            //==============================


            m_dataTypes.Add(baseType.guid, baseType);
            // This resolution is required because LoadGraphNodeDetails later reads the systemType
            // field directly.
            baseType.Initialize(); //get the real type behind type name
            if (!baseType.isInternal)
            {
                m_dataTypesRootFolder.PlaceNode(baseType);
            }
        }

        public void AddNode(NodeDetails node)
        {
            // A duplicate guid is ignored, so the first node wins, unlike data types, where the
            // last one wins.
            if (m_nodes.ContainsKey(node.guid))
            {
                return;
            }
            m_nodes.Add(node.guid, node);
        }

        public void RemoveNode(NodeDetails node)
        {
            if (!m_nodes.ContainsKey(node.guid))
            {
                return;
            }
            // Variants already built on this node keep their baseNode reference.
            m_nodes.Remove(node.guid);
        }

        public void AddVariant(NodeVariantDetails variant)
        {
            if (variant == null)
            {
                return;
            }

            // IsUsed is set even when the base node lookup below fails and the variant is dropped.
            variant.IsUsed = true;
            // Needs nodes registered beforehand, which is why LoadGraphNodeDetails adds nodes
            // before variants.
            variant.baseNode = GetNodeFromGUID(variant.baseNodeGuid);

            if (variant.baseNode == null)
            {
                return;
            }

            m_nodeVariants.Add(variant);
            // Never-visible variants are stored and can be looked up, but they do not appear in
            // search.
            if (variant.baseNode.searchVisibility != SlotSearchVisibility.Never)
            {
                m_rootFolder.PlaceNode(variant);
            }
        }

        public void RemoveVariant(NodeVariantDetails variant)
        {
            if (variant.baseNode == null)
            {
                return;
            }


            // The reverse loop keeps RemoveAt from skipping entries. Every variant sharing the
            // base node's uniqueName is removed; for example, three variants of one node all go.
            for (int i = m_nodeVariants.Count - 1; i >= 0; i--)
            {
                if (m_nodeVariants[i].baseNode.uniqueName == variant.baseNode.uniqueName)
                {
                    m_rootFolder.RemoveNode(m_nodeVariants[i]);
                    m_nodeVariants.RemoveAt(i);
                }
            }
        }

        //=========================================

        private void LoadGraphNodeDetails()
        {
            // Resources.Load returns null for a missing asset, and the loops below then throw.
            NodeList list = Resources.Load<NodeList>("GraphNodeList");
            NodeVariantList variantList = Resources.Load<NodeVariantList>("GraphNodeVariantList");
            BaseDataTypeList baseTypeList = Resources.Load<BaseDataTypeList>("GraphBaseDataTypeList");

            // Each root folder is named "Search" and has no parent.
            m_rootFolder = new FilterFolder("Search", null);
            m_dataTypesRootFolder = new FilterFolder("Search", null);

            m_nodesWithFlowInput = new FilterFolder("Search", null);
            m_nodesWithFlowOutput = new FilterFolder("Search", null);


            foreach (BaseDataType baseType in baseTypeList.baseDataTypes)
            {
                AddDataType(baseType);
            }

            // Runs after every type is placed, so icons and colors are derived over the complete
            // tree.
            m_dataTypesRootFolder.FindIconAndColor();

            foreach (NodeDetails node in list.nodes)
            {
                AddNode(node);
            }

            foreach(NodeVariantDetails variant in variantList.nodeVariants)
            {
                AddVariant(variant);
            }

            m_rootFolder.FindIconAndColor();

            // Iterates the asset's array rather than m_dataTypes, so an entry replaced by a
            // duplicate guid still gets its own folders.
            foreach (BaseDataType type in baseTypeList.baseDataTypes)
            {
                type.nodesWithOutput = new FilterFolder(type.simpleTypeName, null);
                type.nodesWithInput = new FilterFolder(type.simpleTypeName, null);

                foreach (NodeVariantDetails variant in variantList.nodeVariants)
                {

                    // Loops over the raw variant list, so a variant whose base node was not found
                    // has a null baseNode here and is skipped.
                    if (variant.baseNode != null && variant.baseNode.searchVisibility != SlotSearchVisibility.Never)
                    {
                        foreach (GraphSlotDetails slot in variant.slots)
                        {
                            if (slot.isFlow)
                            {
                                continue;
                            }

                            // Precondition: every non-flow slot's dataType guid is registered and
                            // resolved, because slotType and its systemType are dereferenced
                            // unchecked.
                            BaseDataType slotType = GetDataTypeFromGUID(slot.dataType);
                            // Matches the exact type or a subclass. For example, a slot typed
                            // BoxCollider is listed under Collider, but a Collider slot is not
                            // listed under BoxCollider. A variant can be placed once per matching
                            // slot.
                            if (type.systemType == slotType.systemType || slotType.systemType.IsSubclassOf(type.systemType))
                            {
                                if (slot.slotType == SlotType.Input)
                                {
                                    type.nodesWithInput.PlaceNode(variant);
                                }
                                else if (slot.slotType == SlotType.Output)
                                {
                                    type.nodesWithOutput.PlaceNode(variant);
                                }
                            }
                        }
                    }
                }
            }

            // A separate pass over flow slots only, so a variant with both a flow input and a flow
            // output lands in both shared folders.
            foreach (NodeVariantDetails variant in variantList.nodeVariants)
            {

                if (variant.baseNode != null && variant.baseNode.searchVisibility != SlotSearchVisibility.Never)
                {
                    foreach (GraphSlotDetails slot in variant.slots)
                    {
                        if (slot.isFlow)
                        {
                            if (slot.slotType == SlotType.Input)
                            {
                                m_nodesWithFlowInput.PlaceNode(variant);
                            }
                            else if (slot.slotType == SlotType.Output)
                            {
                                m_nodesWithFlowOutput.PlaceNode(variant);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// IMPORTANT, not always true. IsSubclassOf for example would return false.
        /// Consider making this variant instead "HasSomethingOfBaseType" or something aloong those lines
        /// </summary>
        public BaseDataType GetBaseTypeFromSystemType(Type type)
        {
            // Calling SystemType first resolves and caches systemType, which the second operand
            // then reads. The by-ref comparison lets a ref or out parameter type such as Int32&
            // match Int32. Derived types do not match.
            foreach (KeyValuePair<SerializableGuid, BaseDataType> kvp in m_dataTypes)
            {
                if (kvp.Value.SystemType == type || kvp.Value.systemType.MakeByRefType() == type)
                {
                    return kvp.Value;
                }
            }
            return null;
        }
    }
}

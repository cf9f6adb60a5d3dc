/*
 * Holds a visual-script graph: serialized lists of nodes and of links, each link joining a start
 * slot to an end slot by slot ID, plus an ID pool shared with nodes and links so that new IDs
 * don't collide. The editing methods add, duplicate and remove nodes and links and tell NodeEditor
 * about selection and placement. Write and Read give a binary form, and LoadFromSave restores the
 * graph after Unity serialization. The pool is not serialized, so LoadFromSave or Read must
 * register the loaded IDs before new ones are drawn. SetTemporaryLinks rebuilds each slot's parent
 * and connections from the link list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace VisualScripting
{
    [System.Serializable]
    public class Graph
    {
        [SerializeField] private string m_name = "DefaultGraph";
        [SerializeField] private VisualScriptingGraphType m_graphType;
        [SerializeField] private List<GraphNode> m_nodes = new List<GraphNode>();
        [SerializeField] private List<GraphLink> m_links = new List<GraphLink>();
        [SerializeField] private SerializableGuid m_guid = SerializableGuid.NewGuid();

        public string Name { get => m_name; set => m_name = value; }
        public Guid GUID { get => m_guid; set => m_guid = value; }
        public VisualScriptingGraphType GraphType { get => m_graphType; set => m_graphType = value; }
        public List<GraphNode> Nodes => m_nodes;
        public List<GraphLink> Links => m_links;

        /// <summary>
        /// Not serialized: it is set by the constructor or by LoadFromSave and is needed by every
        /// method that creates IDs.
        /// </summary>
        private IDPool m_pool;

        public void PrepareToSave()
        {
            foreach (var node in m_nodes)
            {
                node.PrepareToSave();
            }
        }

        public void LoadFromSave(IDPool pool)
        {
            m_pool = pool;

            // if a node fails to load then we remove it
            for (int i = m_nodes.Count - 1; i >= 0; i--)
            {
                var node = m_nodes[i];
                bool success = node.LoadFromSave(pool);

                if (!success)
                {
                    m_nodes.RemoveAt(i);
                    continue;
                }

                // Only nodes that load reserve their IDs in the pool.
                m_pool.AddID(node.ID);
            }

            foreach (var link in m_links)
            {
                m_pool.AddID(link.LinkID);
            }
        }

        public Graph(IDPool pool, string name = "DefaultGraph", VisualScriptingGraphType graphType = VisualScriptingGraphType.Class)
        {
            m_pool = pool;
            m_name = name;
            m_graphType = graphType;
        }

        public GraphNode AddNewNode(NodeVariantDetails variant)
        {
            var newNode = new GraphNode(m_pool, variant);
            m_nodes.Add(newNode);
            return newNode;
        }

        /// <summary>
        /// Resolves each ID to its node and duplicates them as one group, so links among them are
        /// copied too.
        /// </summary>
        public void DuplicateNodes(int[] fromIDs)
        {
            var nodes = new GraphNode[fromIDs.Length];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = FindNode(fromIDs[i]);
            }
            DuplicateNodes(nodes);
        }

        /// <summary>
        /// Duplicates a group in two passes: first every node is cloned and its clone selected,
        /// then the links are copied. A link is recreated only when both its ends lie inside the
        /// group, and it then joins the matching clones. Example: with links A→B and B→C and only A
        /// and B given, the result is A'→B' alone.
        /// </summary>
        public void DuplicateNodes(GraphNode[] originalNodes)
        {
            // The selection is replaced by the new clones.
            NodeEditor.neClearSelection();

            var originalNodeToDuplicate = new Dictionary<int, GraphNode>();

            // create nodes
            for (int i = 0; i < originalNodes.Length; i++)
            {
                var clone = DuplicateNode(originalNodes[i]);
                originalNodeToDuplicate.Add(originalNodes[i].ID, clone);

                NodeEditor.neSelectNode(clone.ID, true);
            }

            // connect nodes
            for (int i = 0; i < originalNodes.Length; i++)
            {
                var clonedNode = originalNodeToDuplicate[originalNodes[i].ID];

                for (int e = 0; e < originalNodes[i].Slots.Count; e++)
                {
                    // Slots are matched by index, so a clone must have its slots in the same order
                    // as its original.
                    var clonedSlot = clonedNode.Slots[e];

                    // Each link touching this slot is checked from both sides. A link inside the
                    // group is seen once from its start node and once from its end node; the
                    // second AddLink returns early because DoesLinkExist finds the link.
                    for (int l = 0; l < m_links.Count; l++)
                    {
                        if (m_links[l].StartSlotID == originalNodes[i].Slots[e].ID)
                        {
                            var connectingTo = FindSlot(m_links[l].EndSlotID);
                            // The index of the far slot on its own node is used to find the same
                            // slot on that node's clone.
                            int endIndex = connectingTo != null ? connectingTo.ParentNode.GetSlotIndex(connectingTo) : -1;

                            if (connectingTo != null && originalNodeToDuplicate.TryGetValue(connectingTo.ParentNode.ID, out GraphNode cloneNode))
                            {
                                AddLink(clonedSlot, cloneNode.Slots[endIndex]);
                            }
                        }
                        else if (m_links[l].EndSlotID == originalNodes[i].Slots[e].ID)
                        {
                            var connectingTo = FindSlot(m_links[l].StartSlotID);
                            int startIndex = connectingTo != null ? connectingTo.ParentNode.GetSlotIndex(connectingTo) : -1;

                            if (connectingTo != null && originalNodeToDuplicate.TryGetValue(connectingTo.ParentNode.ID, out GraphNode cloneNode))
                            {
                                AddLink(cloneNode.Slots[startIndex], clonedSlot);
                            }
                        }
                    }
                }
            }
        }

        public GraphNode DuplicateNode(GraphNode originalNode)
        {
            // A null node gives null.
            if (originalNode == null) return null;

            var newNode = GraphNode.CreateFromNode(m_pool, originalNode);
            m_nodes.Add(newNode);

            for (int i = 0; i < originalNode.Slots.Count; i++)
            {
                // Slot values are copied across by index.
                newNode.Slots[i].DataType.Value = originalNode.Slots[i].DataType.Value;
            }

            // The clone starts 16 units below the original's bottom edge. Example: an original at
            // (0,0) with height 50 gives (0,66); if any node lies within 2 units there, the next
            // try is (16,82).
            var pos = originalNode.Position + new Vector2(0, NodeEditor.neGetNodeSize(originalNode.ID).y + 16);
            // Each step moves 16 along the diagonal and a finite set of nodes can block only
            // finitely many steps, so the loop ends.
            while (true)
            {
                bool exists = false;
                foreach (var node in Nodes)
                {
                    if (Vector2.Distance(pos, node.Position) < 2) { exists = true; break; }
                }

                if (!exists)
                    break;

                pos += Vector2.one * 16;
            }

            // The position is handed to the node editor rather than set on newNode.
            NodeEditor.neSetNodePosition(newNode.ID, pos);

            return newNode;
        }

        /// <summary>
        /// Linear search by node ID; gives null when there is no match.
        /// </summary>
        public GraphNode FindNode(int id)
        {
            foreach (var node in m_nodes)
            {
                if (node.ID == id)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first node of that type in list order, or null.
        /// </summary>
        public GraphNode FindNodeOfType(NodeType nodeType)
        {
            foreach (var node in m_nodes)
            {
                if (node.BaseNode.nodeType == nodeType)
                {
                    return node;
                }
            }

            return null;
        }

        public List<GraphNode> FindAllNodesOfType(NodeType nodeType)
        {
            var nodes = new List<GraphNode>();
            foreach (var node in m_nodes)
            {
                if (node.BaseNode.nodeType == nodeType)
                {
                    nodes.Add(node);
                }
            }
            return nodes;
        }

        public int CountNodesOfType(NodeDetails nodeDetails)
        {
            int count = 0;
            foreach (var node in m_nodes)
            {
                if (node.BaseNode == nodeDetails)
                {
                    count++;
                }
            }
            return count;
        }

        public void RemoveNode(int id)
        {
            var remove = FindNode(id);
            RemoveNode(remove);
        }

        /// <summary>
        /// Links on the node's slots stay in m_links; ClearLinksOnSlot removes them slot by slot.
        /// </summary>
        public void RemoveNode(GraphNode node)
        {
            if (node == null) return;

            m_nodes.Remove(node);
        }

        /// <summary>
        /// Searches every slot of every node and gives null when nothing matches; Read and
        /// SetTemporaryLinks use that null to detect link ends that point nowhere.
        /// </summary>
        public GraphSlot FindSlot(int slotID)
        {
            foreach (var node in m_nodes)
            {
                foreach (var slot in node.Slots)
                {
                    if (slot.ID == slotID)
                    {
                        return slot;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Direction matters: a link from B to A does not count as one from A to B.
        /// </summary>
        public bool DoesLinkExist(int startSlot, int endSlot)
        {
            foreach (var link in m_links)
            {
                if (link.StartSlotID == startSlot && link.EndSlotID == endSlot)
                {
                    return true;
                }
            }
            return false;
        }

        public void ClearLinksOnSlot(int id)
        {
            // The loop runs backward so RemoveAt doesn't skip the next entry.
            for (int i = m_links.Count - 1; i >= 0; i--)
            {
                if (m_links[i].StartSlotID == id || m_links[i].EndSlotID == id)
                {
                    m_links.RemoveAt(i);
                }
            }
        }

        public void AddLinks(int[] fromIDs)
        {
            var links = new GraphLink[fromIDs.Length];
            for (int i = 0; i < links.Length; i++)
            {
                links[i] = FindLink(fromIDs[i]);
            }
            AddLinks(links);
        }

        /// <summary>
        /// Collects the distinct nodes at both ends of the given links and duplicates them as one
        /// group; DuplicateNodes creates the copied links between them.
        /// </summary>
        public void AddLinks(GraphLink[] fromLinks)
        {
            var slotIDs = new List<int>();
            foreach (var newLink in fromLinks)
            {
                if (!slotIDs.Contains(newLink.StartSlotID))
                    slotIDs.Add(newLink.StartSlotID);

                if (!slotIDs.Contains(newLink.EndSlotID))
                    slotIDs.Add(newLink.EndSlotID);
            }

            var nodeIDs = new List<int>();

            for (int i = 0; i < fromLinks.Length; i++)
            {
                var startSlot = FindSlot(fromLinks[i].StartSlotID);
                var endSlot = FindSlot(fromLinks[i].EndSlotID);

                // Each node ID is added once, so a node shared by several links is duplicated only
                // once.
                if (!nodeIDs.Contains(startSlot.ParentNode.ID))
                    nodeIDs.Add(startSlot.ParentNode.ID);

                if (!nodeIDs.Contains(endSlot.ParentNode.ID))
                    nodeIDs.Add(endSlot.ParentNode.ID);
            }

            DuplicateNodes(nodeIDs.ToArray());
        }

        /// <summary>
        /// Adds a link unless the same start-to-end link already exists. A slot that isn't multi
        /// keeps one link only, so its existing links are cleared first. Example: an input that is
        /// single and already linked from X loses X→input when linked from Y.
        /// </summary>
        public void AddLink(GraphSlot startSlot, GraphSlot endSlot)
        {
            int startID = startSlot.ID;
            int endID = endSlot.ID;

            if (DoesLinkExist(startID, endID))
                return;

            if (!startSlot.IsMulti())
                ClearLinksOnSlot(startID);

            if (!endSlot.IsMulti())
                ClearLinksOnSlot(endID);

            // The new link's ID comes from the shared pool.
            m_links.Add(new GraphLink(m_pool.GetNextID(), startID, endID));
        }

        /// <summary>
        /// Linear search by link ID; gives null when there is no match.
        /// </summary>
        public GraphLink FindLink(int id)
        {
            foreach (var link in m_links)
            {
                if (link.LinkID == id)
                {
                    return link;
                }
            }

            return null;
        }

        public void RemoveLink(int id)
        {
            var remove = FindLink(id);
            RemoveLink(remove);
        }

        public void RemoveLink(GraphLink link)
        {
            if (link == null) return;

            m_links.Remove(link);
        }

        /// <summary>
        /// Binary layout: the name, the GUID as text, the graph type as one byte, the node count as
        /// UInt16 followed by each node, then the link count as UInt16 followed by each link. Read
        /// consumes the fields in the same order. Because the counts are stored as UInt16, the
        /// format holds at most 65535 nodes and 65535 links.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(m_name);
            stream.Write(m_guid.ToString());
            stream.Write((byte)m_graphType);

            stream.Write((UInt16)m_nodes.Count);
            foreach (var node in m_nodes)
            {
                node.Write(stream);
            }

            stream.Write((UInt16)m_links.Count);
            foreach (var link in m_links)
            {
                link.Write(stream);
            }
        }

        /// <summary>
        /// Appends to the existing lists rather than replacing them, and uses the pool set by the
        /// constructor.
        /// </summary>
        public void Read(BinaryReader stream)
        {
            m_name = stream.ReadString();
            m_guid = Guid.Parse(stream.ReadString());
            m_graphType = (VisualScriptingGraphType)stream.ReadByte();

            int nodeCount = stream.ReadUInt16();
            for (int i = 0; i < nodeCount; i++)
            {
                var node = new GraphNode(m_pool, null);
                // The loop goes on after a failure, so the stream must already be at the next
                // node's record.
                bool success = node.Read(stream);

                if (success)
                {
                    m_nodes.Add(node);
                    m_pool.AddID(node.ID);
                }
            }

            int linkCount = stream.ReadUInt16();
            for (int l = 0; l < linkCount; l++)
            {
                var link = new GraphLink();
                link.Read(stream);

                // A link is kept only if both its slots belong to loaded nodes; links to dropped
                // nodes are discarded and their IDs are not reserved.
                var start = FindSlot(link.StartSlotID);
                var end = FindSlot(link.EndSlotID);

                if (start != null && end != null)
                {
                    m_links.Add(link);
                    m_pool.AddID(link.LinkID);
                }
            }
        }

        /// <summary>
        /// Rebuilds the runtime slot connections from m_links. First each slot's parent is reset
        /// and its connections cleared; then every link whose ends both resolve connects the two
        /// slots to each other. Run it after loading or editing links and before anything reads
        /// ConnectedSlots.
        /// </summary>
        public void SetTemporaryLinks()
        {
            // reset
            foreach (var node in m_nodes)
            {
                foreach (var slot in node.Slots)
                {
                    slot.ParentNode = node;
                    slot.ConnectedSlots.Clear();
                }
            }

            // set
            foreach (var link in m_links)
            {
                var start = FindSlot(link.StartSlotID);
                var end = FindSlot(link.EndSlotID);
                if (start != null && end != null)
                {
                    // The connection is recorded on both slots, so either end can reach the other.
                    end.AddConnectedSlot(start);

                    start.AddConnectedSlot(end);
                }
            }
        }
    }
}

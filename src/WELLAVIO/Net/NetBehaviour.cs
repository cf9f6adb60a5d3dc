using System.Text;
using UnityEngine;

namespace WELLAVIO.Net
{
	/// <summary>
	/// Base of every networked component. Peers address the same component by NetID, which is
	/// worked out from its place in the hierarchy (names and sibling indices from the root, and its
	/// index among the NetBehaviours of its GameObject), so objects that every peer creates in the
	/// same order get the same ID without a message. SendRPC runs a [NetRPC] method on the other
	/// peers; [NetSend] NetVar fields are sent by their writer each frame (NetSystem).
	/// </summary>
	public class NetBehaviour : MonoBehaviour
	{
		private NetPlayer m_owner;

		/// <summary>
		/// The machine that owns this object (writes its OWNER NetVars, may send its OWNER RPCs);
		/// null means the server owns it. Giving it another owner calls OnOwnerChanged.
		/// </summary>
		public NetPlayer Owner
		{
			get { return m_owner; }
			set
			{
				if (m_owner != value)
				{
					m_owner = value;
					OnOwnerChanged();
				}
			}
		}

		/// <summary>True on the machine that owns this object.</summary>
		public bool IsOwner => Owner != null ? Owner.IsLocal : NetSystem.IsServer;

		/// <summary>
		/// Worked out on each call, so an object that every peer moves or renames alike keeps
		/// matching.
		/// </summary>
		public uint NetID => ComputeNetID();

		/// <summary>
		/// Called by the code that sets the object up for the network game (for a minigame player,
		/// once it plays for its GamePlayer). Subclasses start their networked state here.
		/// </summary>
		public virtual void OnNetInitialize()
		{
		}

		/// <summary>Called after Owner changed.</summary>
		public virtual void OnOwnerChanged()
		{
		}

		/// <summary>
		/// Runs the [NetRPC] method named methodName on the other peers that its attribute allows,
		/// with this machine's NetPlayer as the sender. It does not run here: callers do the work
		/// locally themselves.
		/// </summary>
		public void SendRPC(string methodName, NetRPCDelivery delivery = NetRPCDelivery.RELIABLE_ORDERED, params object[] args)
		{
			NetSystem.SendRPC(this, methodName, delivery, args ?? new object[0]);
		}

		private uint ComputeNetID()
		{
			StringBuilder path = new StringBuilder();
			for (Transform t = transform; t != null; t = t.parent)
			{
				path.Insert(0, t.parent != null ? "/" + t.name + "#" + t.GetSiblingIndex() : t.name);
			}
			NetBehaviour[] siblings = GetComponents<NetBehaviour>();
			path.Append('@').Append(System.Array.IndexOf(siblings, this));

			// FNV-1a, the same on every machine (string.GetHashCode is not).
			uint hash = 2166136261;
			foreach (char c in path.ToString())
			{
				hash = (hash ^ c) * 16777619;
			}
			return hash;
		}
	}
}

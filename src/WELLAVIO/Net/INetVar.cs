using WELLAVIO.Utility;

namespace WELLAVIO.Net
{
	/// <summary>
	/// A value of a NetBehaviour that the network keeps in step (NetVar, NetVec2, NetVec3,
	/// NetArray): it knows whether it changed since it was last sent, writes itself, and takes a
	/// received value, raising its receive callback.
	/// </summary>
	public interface INetVar
	{
		bool IsDirty { get; }
		void ClearDirty();
		/// <summary>Writes what changed since it was last sent (all of it when nothing is marked).</summary>
		void Write(ZPBitStream stream);
		/// <summary>Writes the whole value, for a peer that just joined.</summary>
		void WriteAll(ZPBitStream stream);
		void Read(ZPBitStream stream);
	}
}

using System;

namespace WELLAVIO.Net
{
	/// <summary>
	/// Marks a NetVar, NetVec2, NetVec3 or NetArray field of a NetBehaviour whose value is sent to
	/// the other peers by the side that owner names (NONE: by nobody). id is the field's number in
	/// the messages; -1 numbers it by its place among the marked fields of its class. With
	/// ALWAYS_SEND the value goes every frame, else only when it changed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class NetSendAttribute : Attribute
	{
		public readonly short id;
		public readonly NetSendOwner owner;
		public readonly NetSendFlags flags;

		public NetSendAttribute(short id, NetSendOwner owner, NetSendFlags flags)
		{
			this.id = id;
			this.owner = owner;
			this.flags = flags;
		}
	}
}

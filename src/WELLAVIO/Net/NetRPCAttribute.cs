using System;

namespace WELLAVIO.Net
{
	/// <summary>
	/// Marks a method of a NetBehaviour that NetBehaviour.SendRPC may run on other peers. The
	/// method's first parameter is the NetPlayer that sent it. sendSecurity says who may send it,
	/// receiveSecurity on which peers it runs; when relay is true the server passes an RPC sent by
	/// a client on to the other clients that receiveSecurity allows.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class NetRPCAttribute : Attribute
	{
		public readonly bool relay;
		public readonly NetRPCSecurity sendSecurity;
		public readonly NetRPCSecurity receiveSecurity;

		public NetRPCAttribute(bool relay, NetRPCSecurity sendSecurity, NetRPCSecurity receiveSecurity)
		{
			this.relay = relay;
			this.sendSecurity = sendSecurity;
			this.receiveSecurity = receiveSecurity;
		}
	}
}

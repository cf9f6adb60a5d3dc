using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WELLAVIO.Net
{
	/// <summary>
	/// What the network needs to know of one NetBehaviour class: its [NetRPC] methods by name and
	/// its [NetSend] fields in a fixed order (base class fields first, then declaration order), so
	/// every peer numbers them alike. Built once per class (NetSystem.ParseTypes or first use).
	/// </summary>
	internal class NetBehaviourType
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, NetBehaviourType> s_types = new Dictionary<Type, NetBehaviourType>();

		public readonly Dictionary<string, MethodInfo> Rpcs = new Dictionary<string, MethodInfo>();
		public readonly Dictionary<string, NetRPCAttribute> RpcAttributes = new Dictionary<string, NetRPCAttribute>();
		public readonly List<FieldInfo> SendFields = new List<FieldInfo>();
		public readonly List<NetSendAttribute> SendAttributes = new List<NetSendAttribute>();
		/// <summary>Each send field's number on the wire: its attribute's id, or its place for -1.</summary>
		public readonly List<short> SendIds = new List<short>();

		public static NetBehaviourType Get(Type type)
		{
			// Mods are prepared on a worker thread, which may parse their types.
			lock (s_types)
			{
				NetBehaviourType info;
				if (!s_types.TryGetValue(type, out info))
				{
					info = new NetBehaviourType(type);
					s_types[type] = info;
				}
				return info;
			}
		}

		private NetBehaviourType(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(NetBehaviour); t = t.BaseType)
			{
				chain.Insert(0, t);
			}

			foreach (Type t in chain)
			{
				foreach (MethodInfo method in t.GetMethods(Flags))
				{
					NetRPCAttribute rpc = method.GetCustomAttribute<NetRPCAttribute>();
					if (rpc == null)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 0 || parameters[0].ParameterType != typeof(NetPlayer))
					{
						UnityEngine.Debug.LogError(string.Format("NetRPC {0}.{1} must take the sending NetPlayer first", t.Name, method.Name));
						continue;
					}
					// A method overriding or hiding a base one with the same name replaces it.
					Rpcs[method.Name] = method;
					RpcAttributes[method.Name] = rpc;
				}

				foreach (FieldInfo field in t.GetFields(Flags).OrderBy(f => f.MetadataToken))
				{
					NetSendAttribute send = field.GetCustomAttribute<NetSendAttribute>();
					if (send == null)
					{
						continue;
					}
					if (!typeof(INetVar).IsAssignableFrom(field.FieldType))
					{
						UnityEngine.Debug.LogError(string.Format("NetSend field {0}.{1} is not a NetVar", t.Name, field.Name));
						continue;
					}
					SendIds.Add(send.id >= 0 ? send.id : (short)SendFields.Count);
					SendFields.Add(field);
					SendAttributes.Add(send);
				}
			}
		}
	}
}

using System;
using UnityEngine;
using WELLAVIO.Utility;

namespace WELLAVIO.Net
{
	/// <summary>
	/// Writes and reads the values that NetVars and RPC parameters carry. A NetVar's type is known
	/// to both sides, so its value goes without a tag; an RPC argument goes with its NetRPCType
	/// first. Enums travel as their underlying number.
	/// </summary>
	internal static class NetSerializer
	{
		/// <summary>
		/// The order is the wire format: an entry's index is its NetRPCType tag. Index 0 stands for
		/// UNKNOWN. Reordering changes every tag both sides read.
		/// </summary>
		private static readonly Type[] s_rpcTypes =
		{
			null, typeof(bool), typeof(byte), typeof(char), typeof(short), typeof(ushort), typeof(int), typeof(uint),
			typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(string), typeof(Vector2), typeof(Vector3)
		};

		/// <summary>The NetRPCType of a value's type (arrays included), or UNKNOWN.</summary>
		public static NetRPCType GetRPCType(Type type)
		{
			if (type.IsEnum)
			{
				type = Enum.GetUnderlyingType(type);
			}
			bool isArray = type.IsArray;
			Type element = isArray ? type.GetElementType() : type;
			int index = Array.IndexOf(s_rpcTypes, element);
			// Index -1 (not listed, e.g. sbyte) and 0 both give UNKNOWN. Such types can travel in
			// a NetVar but not as an RPC argument.
			if (index <= 0)
			{
				return NetRPCType.UNKNOWN;
			}
			// The array members follow the simple ones in the same order.
			return (NetRPCType)(isArray ? index + (int)NetRPCType.VECTOR3 : index);
		}

		public static Type GetType(NetRPCType rpcType)
		{
			int index = (int)rpcType;
			// Reverses GetRPCType. A tag above VECTOR3 is an array of the entry that many places
			// further on. For example, with VECTOR3 at 14, tag 20 is int[].
			if (index > (int)NetRPCType.VECTOR3)
			{
				return s_rpcTypes[index - (int)NetRPCType.VECTOR3].MakeArrayType();
			}
			return s_rpcTypes[index];
		}

		public static void WriteTagged(ZPBitStream stream, object value)
		{
			// value must not be null, since its runtime type decides the tag.
			NetRPCType rpcType = GetRPCType(value.GetType());
			if (rpcType == NetRPCType.UNKNOWN)
			{
				throw new ArgumentException("An RPC cannot carry a " + value.GetType());
			}
			stream.Write((byte)rpcType);
			WriteValue(stream, GetType(rpcType), value);
		}

		public static object ReadTagged(ZPBitStream stream)
		{
			return ReadValue(stream, GetType((NetRPCType)stream.ReadByte()));
		}

		public static void WriteValue(ZPBitStream stream, Type type, object value)
		{
			if (type.IsEnum)
			{
				type = Enum.GetUnderlyingType(type);
				// A boxed enum is turned into its underlying number so the type switch below
				// matches it.
				value = Convert.ChangeType(value, type);
			}
			if (type.IsArray)
			{
				Array array = (Array)value;
				Type element = type.GetElementType();
				// The length goes first as an int, matching the ReadInt in ReadValue.
				stream.Write(array.Length);
				foreach (object item in array)
				{
					WriteValue(stream, element, item);
				}
				return;
			}
			switch (value)
			{
				case bool v: stream.Write(v); break;
				case byte v: stream.Write(v); break;
				case sbyte v: stream.Write(v); break;
				case char v: stream.Write(v); break;
				case short v: stream.Write(v); break;
				case ushort v: stream.Write(v); break;
				case int v: stream.Write(v); break;
				case uint v: stream.Write(v); break;
				case long v: stream.Write(v); break;
				case ulong v: stream.Write(v); break;
				case float v: stream.Write(v); break;
				case double v: stream.Write(v); break;
				case Vector2 v: stream.Write(v); break;
				case Vector3 v: stream.Write(v); break;
				default:
					// Strings are handled here because type patterns never match null, so a null
					// string still reaches this write.
					if (type == typeof(string))
					{
						stream.Write((string)value);
						break;
					}
					throw new ArgumentException("The network cannot carry a " + type);
			}
		}

		public static object ReadValue(ZPBitStream stream, Type type)
		{
			if (type.IsEnum)
			{
				// Enums are read as their underlying number and boxed back into the enum type.
				return Enum.ToObject(type, ReadValue(stream, Enum.GetUnderlyingType(type)));
			}
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, stream.ReadInt());
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(ReadValue(stream, element), i);
				}
				return array;
			}
			if (type == typeof(bool)) return stream.ReadBool();
			if (type == typeof(byte)) return stream.ReadByte();
			if (type == typeof(sbyte)) return stream.ReadSByte();
			if (type == typeof(char)) return stream.ReadChar();
			if (type == typeof(short)) return stream.ReadShort();
			if (type == typeof(ushort)) return stream.ReadUShort();
			if (type == typeof(int)) return stream.ReadInt();
			if (type == typeof(uint)) return stream.ReadUInt();
			if (type == typeof(long)) return stream.ReadLong();
			if (type == typeof(ulong)) return stream.ReadULong();
			if (type == typeof(float)) return stream.ReadFloat();
			if (type == typeof(double)) return stream.ReadDouble();
			if (type == typeof(string)) return stream.ReadString();
			if (type == typeof(Vector2)) return stream.ReadVector2();
			if (type == typeof(Vector3)) return stream.ReadVector3();
			throw new ArgumentException("The network cannot carry a " + type);
		}

		/// <summary>Fits a received argument to the parameter type it is passed as.</summary>
		public static object ConvertArgument(object value, Type parameterType)
		{
			// Null and values already of the parameter's type pass through unchanged.
			if (value == null || parameterType.IsInstanceOfType(value))
			{
				return value;
			}
			if (parameterType.IsEnum)
			{
				return Enum.ToObject(parameterType, value);
			}
			// Numeric values convert between types, e.g. a received int for a long parameter.
			// Convert.ChangeType throws OverflowException when the value does not fit.
			return Convert.ChangeType(value, parameterType);
		}
	}
}

using System;
using System.Text;
using UnityEngine;

namespace WELLAVIO.Utility
{
	/// <summary>
	/// A growable byte buffer that values are written to and read back from in the same order,
	/// little-endian. Reading starts at the beginning of the data and moves on with each Read call.
	/// </summary>
	public class ZPBitStream
	{
		private byte[] m_data;
		private int m_length;
		private int m_readPosition;

		public ZPBitStream()
		{
			m_data = new byte[64];
		}

		/// <summary>
		/// A stream that reads the first length bytes of data (copied).
		/// </summary>
		public ZPBitStream(byte[] data, int length)
		{
			m_data = new byte[Math.Max(length, 64)];
			Array.Copy(data, m_data, length);
			m_length = length;
		}

		public ZPBitStream(byte[] data) : this(data, data.Length)
		{
		}

		/// <summary>Bytes written so far.</summary>
		public int Length => m_length;

		/// <summary>Bytes not read yet.</summary>
		public int BytesLeft => m_length - m_readPosition;

		/// <summary>The written bytes, copied.</summary>
		public byte[] ToArray()
		{
			byte[] result = new byte[m_length];
			Array.Copy(m_data, result, m_length);
			return result;
		}

		private void Reserve(int count)
		{
			if (m_length + count > m_data.Length)
			{
				Array.Resize(ref m_data, Math.Max(m_data.Length * 2, m_length + count));
			}
		}

		private int Take(int count)
		{
			if (m_readPosition + count > m_length)
			{
				throw new IndexOutOfRangeException("ZPBitStream: read past the end of the data");
			}
			int at = m_readPosition;
			m_readPosition += count;
			return at;
		}

		public void Write(byte value)
		{
			Reserve(1);
			m_data[m_length++] = value;
		}

		public void Write(sbyte value) => Write((byte)value);
		public void Write(bool value) => Write(value ? (byte)1 : (byte)0);
		public void Write(char value) => Write((ushort)value);
		public void Write(short value) => Write((ushort)value);

		public void Write(ushort value)
		{
			Reserve(2);
			m_data[m_length++] = (byte)value;
			m_data[m_length++] = (byte)(value >> 8);
		}

		public void Write(int value) => Write((uint)value);

		public void Write(uint value)
		{
			Reserve(4);
			for (int i = 0; i < 4; i++)
			{
				m_data[m_length++] = (byte)(value >> (8 * i));
			}
		}

		public void Write(long value) => Write((ulong)value);

		public void Write(ulong value)
		{
			Reserve(8);
			for (int i = 0; i < 8; i++)
			{
				m_data[m_length++] = (byte)(value >> (8 * i));
			}
		}

		public void Write(float value) => Write(BitConverter.SingleToInt32Bits(value));
		public void Write(double value) => Write(BitConverter.DoubleToInt64Bits(value));

		/// <summary>Writes the UTF-8 byte count as an int, then the bytes; null is written as "".</summary>
		public void Write(string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
			Write(bytes.Length);
			Write(bytes, 0, bytes.Length);
		}

		public void Write(Vector2 value)
		{
			Write(value.x);
			Write(value.y);
		}

		public void Write(Vector3 value)
		{
			Write(value.x);
			Write(value.y);
			Write(value.z);
		}

		/// <summary>Writes count raw bytes from data, without a length.</summary>
		public void Write(byte[] data, int offset, int count)
		{
			Reserve(count);
			Array.Copy(data, offset, m_data, m_length, count);
			m_length += count;
		}

		public byte ReadByte() => m_data[Take(1)];
		public sbyte ReadSByte() => (sbyte)ReadByte();
		public bool ReadBool() => ReadByte() != 0;
		public char ReadChar() => (char)ReadUShort();
		public short ReadShort() => (short)ReadUShort();

		public ushort ReadUShort()
		{
			int at = Take(2);
			return (ushort)(m_data[at] | (m_data[at + 1] << 8));
		}

		public int ReadInt() => (int)ReadUInt();

		public uint ReadUInt()
		{
			int at = Take(4);
			uint value = 0;
			for (int i = 0; i < 4; i++)
			{
				value |= (uint)m_data[at + i] << (8 * i);
			}
			return value;
		}

		public long ReadLong() => (long)ReadULong();

		public ulong ReadULong()
		{
			int at = Take(8);
			ulong value = 0;
			for (int i = 0; i < 8; i++)
			{
				value |= (ulong)m_data[at + i] << (8 * i);
			}
			return value;
		}

		public float ReadFloat() => BitConverter.Int32BitsToSingle(ReadInt());
		public double ReadDouble() => BitConverter.Int64BitsToDouble(ReadLong());

		public string ReadString()
		{
			int count = ReadInt();
			int at = Take(count);
			return Encoding.UTF8.GetString(m_data, at, count);
		}

		public Vector2 ReadVector2() => new Vector2(ReadFloat(), ReadFloat());
		public Vector3 ReadVector3() => new Vector3(ReadFloat(), ReadFloat(), ReadFloat());

		/// <summary>Reads count raw bytes.</summary>
		public byte[] ReadBytes(int count)
		{
			int at = Take(count);
			byte[] result = new byte[count];
			Array.Copy(m_data, at, result, 0, count);
			return result;
		}
	}
}

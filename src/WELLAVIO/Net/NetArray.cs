using System.Collections.Generic;
using WELLAVIO.Utility;

namespace WELLAVIO.Net
{
	/// <summary>
	/// A fixed-length synced array: Set marks the changed element, only changed elements are sent,
	/// and each received element is handed to ArrayRecieve with its index.
	/// </summary>
	public class NetArray<T> : INetVar
	{
		private readonly T[] m_values;
		private readonly bool[] m_changed;
		private bool m_dirty;

		public ArrayRecieveProxy ArrayRecieve;

		public NetArray(int length)
		{
			m_values = new T[length];
			m_changed = new bool[length];
		}

		public int Length => m_values.Length;

		public T this[int index] => m_values[index];

		/// <summary>A copy of all the values.</summary>
		public T[] GetData()
		{
			return (T[])m_values.Clone();
		}

		public void Set(int index, T value)
		{
			if (!EqualityComparer<T>.Default.Equals(m_values[index], value))
			{
				m_values[index] = value;
				m_changed[index] = true;
				m_dirty = true;
			}
		}

		public bool IsDirty => m_dirty;

		public void ClearDirty()
		{
			m_dirty = false;
			for (int i = 0; i < m_changed.Length; i++)
			{
				m_changed[i] = false;
			}
		}

		/// <summary>
		/// Writes the changed elements as index and value; when nothing is marked changed (a full
		/// send), writes every element.
		/// </summary>
		public void Write(ZPBitStream stream)
		{
			Write(stream, !m_dirty);
		}

		public void WriteAll(ZPBitStream stream)
		{
			Write(stream, true);
		}

		private void Write(ZPBitStream stream, bool all)
		{
			ushort count = 0;
			for (int i = 0; i < m_values.Length; i++)
			{
				if (all || m_changed[i])
				{
					count++;
				}
			}
			stream.Write(count);
			for (int i = 0; i < m_values.Length; i++)
			{
				if (all || m_changed[i])
				{
					stream.Write((ushort)i);
					NetSerializer.WriteValue(stream, typeof(T), m_values[i]);
				}
			}
		}

		public void Read(ZPBitStream stream)
		{
			int count = stream.ReadUShort();
			for (int n = 0; n < count; n++)
			{
				int index = stream.ReadUShort();
				T value = (T)NetSerializer.ReadValue(stream, typeof(T));
				m_values[index] = value;
				ArrayRecieve?.Invoke(index, value);
			}
		}
	}
}

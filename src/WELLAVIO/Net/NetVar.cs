using System.Collections.Generic;
using WELLAVIO.Utility;

namespace WELLAVIO.Net
{
	/// <summary>
	/// A value that the side named by the field's [NetSend] attribute writes and the other peers
	/// receive: setting Value to something new marks it to be sent; a received value replaces Value
	/// and is handed to Recieve.
	/// </summary>
	public class NetVar<T> : INetVar
	{
		private T m_value;
		private bool m_dirty;

		/// <summary>Called with the new value each time one is received.</summary>
		public RecieveProxy Recieve;

		public NetVar(T value)
		{
			m_value = value;
		}

		public T Value
		{
			get { return m_value; }
			set
			{
				if (!EqualityComparer<T>.Default.Equals(m_value, value))
				{
					m_value = value;
					m_dirty = true;
				}
			}
		}

		public bool IsDirty => m_dirty;

		public void ClearDirty()
		{
			m_dirty = false;
		}

		public void Write(ZPBitStream stream)
		{
			NetSerializer.WriteValue(stream, typeof(T), m_value);
		}

		public void WriteAll(ZPBitStream stream)
		{
			Write(stream);
		}

		public void Read(ZPBitStream stream)
		{
			m_value = (T)NetSerializer.ReadValue(stream, typeof(T));
			Recieve?.Invoke(m_value);
		}
	}
}

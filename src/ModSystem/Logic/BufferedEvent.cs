/*
 * Serializable value record for one buffered mod event, with plain get/set properties over its
 * fields and no other behavior.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
public struct BufferedEvent
{
	[SerializeField]
	private ushort m_eventType;

	[SerializeField]
	private ushort m_eventIndex;

	[SerializeField]
	private ushort m_actionIndex;

	[SerializeField]
	private int m_sourceID;

	[SerializeField]
	private int m_receiverID;

	[SerializeField]
	private byte[] m_data;

	[SerializeField]
	private float m_bufferedTime;

	public ushort EventType
	{
		get
		{
			return m_eventType;
		}
		set
		{
			m_eventType = value;
		}
	}

	/// <summary>
	/// Exposes m_eventIndex under the name TriggerIndex.
	/// </summary>
	public ushort TriggerIndex
	{
		get
		{
			return m_eventIndex;
		}
		set
		{
			m_eventIndex = value;
		}
	}

	public ushort ActionIndex
	{
		get
		{
			return m_actionIndex;
		}
		set
		{
			m_actionIndex = value;
		}
	}

	public int SourceID
	{
		get
		{
			return m_sourceID;
		}
		set
		{
			m_sourceID = value;
		}
	}

	public int ReceiverID
	{
		get
		{
			return m_receiverID;
		}
		set
		{
			m_receiverID = value;
		}
	}

	/// <summary>
	/// Copying the struct copies only the array reference, so every copy shares one payload buffer.
	/// </summary>
	public byte[] Data
	{
		get
		{
			return m_data;
		}
		set
		{
			m_data = value;
		}
	}

	public float BufferedTime
	{
		get
		{
			return m_bufferedTime;
		}
		set
		{
			m_bufferedTime = value;
		}
	}
}

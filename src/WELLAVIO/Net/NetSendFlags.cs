/*
 * Bit flags for send options: ALWAYS_SEND and CHANGES_OFTEN can be combined, giving 3.
 */
using System;


namespace WELLAVIO.Net
{
	[Flags]
	public enum NetSendFlags
	{
		NONE = 0,
		ALWAYS_SEND = 1,
		CHANGES_OFTEN = 2
	}
}

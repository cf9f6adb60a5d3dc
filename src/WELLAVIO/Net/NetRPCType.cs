namespace WELLAVIO.Net
{
	/// <summary>
	/// An enum of the types that an RPC can have as parameters.
	/// </summary>
	public enum NetRPCType
	{
		/// <summary>
		/// Zero is kept for an unrecognised type. Each value is fixed, so renumbering would change
		/// how existing values map to types.
		/// </summary>
		UNKNOWN		= 0,

		// SIMPLE TYPES
		BOOL		= 1,
		BYTE		= 2,
		CHAR		= 3,
		SHORT		= 4,
		USHORT		= 5,
		INT			= 6,
		UINT		= 7,
		LONG		= 8,
		ULONG		= 9,
		FLOAT		= 10,
		DOUBLE		= 11,
		STRING		= 12,
		VECTOR2		= 13,
		VECTOR3		= 14,

		// ARRAYS
		ARRAY_BOOL		= 15,
		ARRAY_BYTE		= 16,
		ARRAY_CHAR		= 17,
		ARRAY_SHORT		= 18,
		ARRAY_USHORT	= 19,
		ARRAY_INT		= 20,
		ARRAY_UINT		= 21,
		ARRAY_LONG		= 22,
		ARRAY_ULONG		= 23,
		ARRAY_FLOAT		= 24,
		ARRAY_DOUBLE	= 25,
		ARRAY_STRING	= 26,
		ARRAY_VECTOR2	= 27,
		ARRAY_VECTOR3	= 28
	}
}

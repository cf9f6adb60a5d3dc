namespace WELLAVIO.Net
{
	/// <summary>
	/// An enum of types that a NetworkedVar can have.
	/// </summary>
	public enum NetVarType
	{
		// SIMPLE TYPES
		BOOL		= 0,
		/// <summary>
		/// The numbering here differs from NetRPCType. For example, INT is 5 here but 6 there, so
		/// values cannot be cast between the two enums.
		/// </summary>
		BYTE		= 1,
		CHAR		= 2,
		SHORT		= 3,
		USHORT		= 4,
		INT			= 5,
		UINT		= 6,
		LONG		= 7,
		ULONG		= 8,
		FLOAT		= 9,
		DOUBLE		= 10,
		STRING		= 11,
		VEC2		= 12,
		VEC3		= 13,

		// LEGACY COMPRESSED TYPES
		HALFVEC2	= 14,
		HALFVEC3	= 15,

		// ARRAYS
		ARRAY_BOOL		= 16,
		ARRAY_BYTE		= 17,
		ARRAY_CHAR		= 18,
		ARRAY_SHORT		= 19,
		ARRAY_USHORT	= 20,
		ARRAY_INT		= 21,
		ARRAY_UINT		= 22,
		ARRAY_LONG		= 23,
		ARRAY_ULONG		= 24,
		ARRAY_FLOAT		= 25,
		ARRAY_DOUBLE	= 26,
		ARRAY_STRING	= 27,
		ARRAY_VEC2		= 28,
		ARRAY_VEC3		= 29
	}
}

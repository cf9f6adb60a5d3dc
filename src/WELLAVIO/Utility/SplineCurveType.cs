namespace WELLAVIO.Utility
{
	/// <summary>
	/// Quadratic uses three nodes. Cubic uses two nodes plus in and out tangents.
	/// </summary>
	public enum SplineCurveType
	{
		Quadratic,			// PrevNode - CurrNode - NextNode
		Cubic				// CurrNode - InTanget - OutTanget - NextNode
	}
}

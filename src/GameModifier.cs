/// <summary>
/// Gives each game modifier a global ID: a base offset chosen by its ModifierType plus the
/// modifier's own ID. For example, type value 1 with local ID 6 gives 10000 + 6 = 10006.
/// ModifierType's integer value must be 0, 1 or 2 to index m_baseID, and local IDs below 10000 keep
/// the three ranges from overlapping.
/// </summary>
public abstract class GameModifier
{
    public GameModifierType ModifierType { get; set; }

	public int GetGameModifierID()
	{
		return m_baseID[(int)this.ModifierType] + this.GetModifierID();
	}

	protected abstract int GetModifierID();

	private static int[] m_baseID = new int[]
	{
		0,
		10000,
		20000
	};
}

/// <summary>
/// The effects quality levels of the game's settings, lowest first.
/// </summary>
public enum EffectsSetting
{
	Low,
	Medium,
	High
}

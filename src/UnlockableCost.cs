/// <summary>
/// Serializable cost made of a currency, an integer amount and requirement data text.
/// </summary>
[System.Serializable]
public struct UnlockableCost{
public UnlockableCurrency Currency;
public int Amount;
public string RequirementData;
}

/// <summary>
/// Spread types, with None as 0 and Random as 1.
/// </summary>
public enum WeaponSpreadType{
None, Random}

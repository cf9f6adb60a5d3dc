/// <summary>
/// Fire types, with SingleShot as 0 and Constant as 1.
/// </summary>
public enum WeaponFireType{
SingleShot, Constant}

/// <summary>
/// Returns a bool for a proposed list change, given the index and an object.
/// </summary>
public delegate bool RulesetListAllowValueChange(int index, object obj);

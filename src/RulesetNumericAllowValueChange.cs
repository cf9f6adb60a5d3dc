/// <summary>
/// Returns a bool for a proposed numeric change, given the float value and an object.
/// </summary>
public delegate bool RulesetNumericAllowValueChange(float value, object obj);

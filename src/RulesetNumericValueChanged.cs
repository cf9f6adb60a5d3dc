/// <summary>
/// Void callback that receives a float value and an object.
/// </summary>
public delegate void RulesetNumericValueChanged(float value, object obj);

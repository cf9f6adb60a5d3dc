/// <summary>
/// Void callback that receives a list index and an object.
/// </summary>
public delegate void RulesetListValueChanged(int index, object obj);

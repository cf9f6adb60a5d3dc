/// <summary>
/// Void callback that receives an object and a string value.
/// </summary>
public delegate void RulesetStringEventDelegate(object obj, string value);

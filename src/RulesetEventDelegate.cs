/// <summary>
/// Declares a callback that takes one object, plus ruleset group kinds running from General to
/// Modifiers.
/// </summary>
public delegate void RulesetEventDelegate(object obj);
public enum RulesetGroupType{
General, Minigames, Items, GobletChallenges, Modifiers}

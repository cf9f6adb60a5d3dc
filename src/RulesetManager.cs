/// <summary>
/// Holds the ruleset the party plays with, and notes when its data changed so it is saved again.
/// </summary>
public class RulesetManager
{
    public Ruleset ActiveRuleset = new Ruleset();

    /// <summary>
    /// Set when something changed what the active ruleset refers to.
    /// </summary>
    public bool RulesetDataChanged;
}

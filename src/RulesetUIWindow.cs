using UnityEngine;

/// <summary>
/// The window a ruleset group shows its settings in (GameRulesetGroup.ShowUIWindow).
/// </summary>
public class RulesetUIWindow : MonoBehaviour
{
}

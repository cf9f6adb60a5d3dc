/*
 * Applies each serialized platform rule once in Awake: when a rule's platform flags include the
 * current platform, its listed GameObjects and components are set to the rule's enable state.
 */
using UnityEngine;

public class SetStateForPlatforms : MonoBehaviour
{
    [SerializeField]
    private PlatformRule[] m_rules;

    /// <summary>
    /// Fixed to Steam here; nothing in this class changes it.
    /// </summary>
    private PlatformTypeFlags m_curPlatform = PlatformTypeFlags.Steam;

    private void Awake()
    {
        foreach (var rule in m_rules)
        {
            ApplyRule(rule);
        }
    }

    private void ApplyRule(PlatformRule rule)
    {
        // HasFlag needs every bit of m_curPlatform to be set in rule.platforms, so a rule whose
        // flags leave it out changes nothing.
        if (!rule.platforms.HasFlag(m_curPlatform))
        {
            return;
        }
        foreach (var g in rule.targetObjects)
        {
            g.SetActive(rule.enableState);
        }
        foreach (var comp in rule.targetComponents)
        {
            comp.enabled = rule.enableState;
        }
    }
}

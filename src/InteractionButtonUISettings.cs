/*
 * Immutable description of one dialog choice button: its text or localization key, what it costs
 * and in which currency, and an optional icon texture.
 */
using System;
using ModSystem.Logic;
using UnityEngine;

[Serializable]
public readonly struct InteractionButtonUISettings
{
    public readonly string Choice;
    public readonly int CostAmount;
    public readonly InteractionCostType CostType;
    public readonly Items ItemCostType;

    public readonly Texture2D CustomButtonIcon;

    /// <summary>
    /// The item cost type defaults to BoxingGlove. A null icon makes the button fall back to the
    /// cost-type icon.
    /// </summary>
    public InteractionButtonUISettings(string choice, int cost, InteractionCostType costType,
        Items itemCostType = Items.BoxingGlove, Texture2D customButtonIcon = null)
    {
        Choice = choice;
        CostAmount = cost;
        CostType = costType;
        ItemCostType = itemCostType;

        Debug.Log($"<color=cyan>Custom button icon is {customButtonIcon}</color>");
        CustomButtonIcon = customButtonIcon;
    }
}

using System.Collections.Generic;

/// <summary>
/// The items that can be used on the board. An item's index in enabledItems is its slot in the
/// players' inventories (ItemDetails.itemIndex).
/// </summary>
public class ItemList
{
    private readonly List<ItemDetails> m_items = new List<ItemDetails>();

    /// <summary>
    /// The active items, in the order their inventory slots run.
    /// </summary>
    public ItemDetails[] enabledItems = new ItemDetails[0];

    public void Add(ItemDetails item)
    {
        if (!m_items.Contains(item))
        {
            m_items.Add(item);
        }
        UpdateEnabledItems();
    }

    public void Remove(ItemDetails item)
    {
        m_items.Remove(item);
        UpdateEnabledItems();
    }

    /// <summary>
    /// Rebuilds enabledItems from the active items and numbers their slots.
    /// </summary>
    public void UpdateEnabledItems()
    {
        List<ItemDetails> enabled = new List<ItemDetails>();
        foreach (ItemDetails item in m_items)
        {
            if (item != null && item.GetIsActive())
            {
                item.itemIndex = enabled.Count;
                enabled.Add(item);
            }
        }
        enabledItems = enabled.ToArray();
    }
}

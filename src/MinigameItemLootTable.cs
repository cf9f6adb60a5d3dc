using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The items a minigame placement can win, by item id with weights; id 255 stands for no item.
/// An item is valid for a player whose board has it; when the player's current items are
/// considered, an item the player already holds is not valid. Without a board player (a minigame
/// played on its own) every entry is valid.
/// </summary>
public class MinigameItemLootTable : IEnumerable<LootTableItem<int>>
{
    public const int NoItem = 255;

    private readonly List<LootTableItem<int>> m_items = new List<LootTableItem<int>>();

    public int Count => m_items.Count;

    public void Add(LootTableItem<int> item)
    {
        m_items.Add(item);
    }

    public bool IsValid(int itemID, BoardPlayer player, bool considerObtainedItems)
    {
        if (itemID == NoItem || player == null)
        {
            return true;
        }
        if (itemID >= player.inventory.GetData().Length)
        {
            return false;
        }
        return !considerObtainedItems || player.inventory[itemID] == 0;
    }

    public bool HasValidItems(BoardPlayer player, bool considerObtainedItems)
    {
        foreach (LootTableItem<int> entry in m_items)
        {
            if (entry.weight > 0 && IsValid(entry.item, player, considerObtainedItems))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks one of the valid entries by weight; NoItem when none is valid.
    /// </summary>
    public int ChooseItemIndex(System.Random rand, BoardPlayer player, bool considerObtainedItems)
    {
        int totalWeight = 0;
        foreach (LootTableItem<int> entry in m_items)
        {
            if (entry.weight > 0 && IsValid(entry.item, player, considerObtainedItems))
            {
                totalWeight += entry.weight;
            }
        }
        if (totalWeight == 0)
        {
            return NoItem;
        }
        int roll = rand.Next(0, totalWeight);
        foreach (LootTableItem<int> entry in m_items)
        {
            if (entry.weight > 0 && IsValid(entry.item, player, considerObtainedItems))
            {
                if (roll < entry.weight)
                {
                    return entry.item;
                }
                roll -= entry.weight;
            }
        }
        return NoItem;
    }

    public IEnumerator<LootTableItem<int>> GetEnumerator()
    {
        return m_items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return m_items.GetEnumerator();
    }
}

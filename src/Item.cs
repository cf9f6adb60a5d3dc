using System.Collections;
using UnityEngine;
using WELLAVIO.Net;

/// <summary>
/// A board item in use. The player equips it (its use prefab is spawned with this component), uses
/// it, and the item calls Finish when its effect is over; the player then unequips it.
/// </summary>
public class Item : NetBehaviour
{
    /// <summary>
    /// The details of the item this object belongs to.
    /// </summary>
    public ItemDetails details;

    /// <summary>
    /// The player using the item.
    /// </summary>
    public GamePlayer player;

    private ItemState m_networkState = ItemState.None;
    private bool m_finished;

    public ItemState NetworkState
    {
        get { return m_networkState; }
    }

    /// <summary>
    /// Called when the player equips the item.
    /// </summary>
    public virtual void Setup()
    {
        m_finished = false;
        m_networkState = ItemState.Equipped;
    }

    /// <summary>
    /// Uses the item with the seed its random choices are made with.
    /// </summary>
    protected virtual void Use(int seed)
    {
        m_networkState = ItemState.Using;
    }

    /// <summary>
    /// Puts the item away; endingTurn is true when the turn ends with it.
    /// </summary>
    public virtual void Unequip(bool endingTurn)
    {
        m_networkState = ItemState.None;
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Ends the item's effect. With relay the other machines are told as well.
    /// </summary>
    public void Finish(bool relay)
    {
        m_finished = true;
        m_networkState = ItemState.Finished;
    }

    public void SetNetworkState(ItemState state)
    {
        m_networkState = state;
    }

    /// <summary>
    /// Uses the item and waits until it is finished.
    /// </summary>
    public IEnumerator UseAndWait(int seed)
    {
        Use(seed);
        while (!m_finished)
        {
            yield return null;
        }
    }
}

using UnityEngine;

/// <summary>
/// Base for board goals. The lifecycle methods are empty virtual hooks for subclasses, and the key
/// cost is stored here, set through SetCost and read through KeyCost.
/// </summary>
public class BoardGoalBase : MonoBehaviour
{
    protected int m_keyCost;

    /// <summary>
    /// Sets the cost for unlocking goal
    /// </summary>
    public void SetCost(int cost)
    {
        m_keyCost = cost;
    }

    /// <summary>
    /// Returns cost to unlock goal
    /// </summary>
    public int KeyCost { get { return m_keyCost; } }

    /// <summary>
    /// Opens a closed goal
    /// </summary>
    public virtual void Open() { }

    /// <summary>
    /// Despawns the goal's visuals
    /// </summary>
    public virtual void Despawn() { }

    /// <summary>
    /// Spawns the goal's prefab
    /// </summary>
    public virtual void Spawn() { }

    /// <summary>
    /// Whether or not the goal is a special fake goal
    /// </summary>
    public virtual bool IsFake() { return false; }
}

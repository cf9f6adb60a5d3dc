using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The keys lying on the board's spaces: keys dropped by players or spawned by mod actions wait on a
/// space until a player passes or lands there and picks them up.
/// </summary>
public class KeyController : MonoBehaviour
{
    /// <summary>
    /// One key lying on a space.
    /// </summary>
    public class DroppedKey
    {
        public int KeyID;
        public BoardNode Node;
        /// <summary>
        /// The player who dropped it; 255 for keys nobody dropped.
        /// </summary>
        public byte PlayerID;
        public int Seed;
    }

    private readonly List<DroppedKey> m_keys = new List<DroppedKey>();
    private int m_currentKeyID;

    public List<DroppedKey> DroppedKeys
    {
        get { return m_keys; }
    }

    /// <summary>
    /// The ID the next key gets.
    /// </summary>
    public int CurrentKeyID
    {
        get { return m_currentKeyID; }
        set { m_currentKeyID = value; }
    }

    /// <summary>
    /// Puts the number of keys onto the space; the dropper may be null.
    /// </summary>
    public void SpawnKeys(int count, BoardNode node, BoardPlayer dropper)
    {
        if (node == null)
        {
            return;
        }
        byte playerID = dropper != null && dropper.GamePlayer != null ? (byte)dropper.GamePlayer.GlobalID : byte.MaxValue;
        for (int i = 0; i < count; i++)
        {
            AddKey(m_currentKeyID++, node, playerID, GameManager.rand.Next());
        }
    }

    public void AddKey(int keyID, BoardNode node, byte playerID, int seed)
    {
        m_keys.Add(new DroppedKey { KeyID = keyID, Node = node, PlayerID = playerID, Seed = seed });
    }

    /// <summary>
    /// The player picks up every key lying on the space; returns how many.
    /// </summary>
    public int CollectKeys(BoardNode node, BoardPlayer player)
    {
        int count = m_keys.RemoveAll(k => k.Node == node);
        if (count > 0)
        {
            player.GiveGold(count, true);
        }
        return count;
    }

    public void Clear()
    {
        m_keys.Clear();
        m_currentKeyID = 0;
    }
}

/*
 * Hands out int IDs that are unique within one pool and records IDs already in use, so new IDs
 * skip them.
 */
using System;
using System.Collections.Generic;

namespace VisualScripting
{
    public class IDPool
    {
        /// <summary>
        /// Seeded from the hash of a newly generated GUID rather than a fixed value.
        /// </summary>
        Random m_rand = new Random(Guid.NewGuid().GetHashCode());
        List<int> m_usedIDs = new List<int>();

        public int GetNextID()
        {
            // IDs are random non-negative ints, drawn again while one is already in m_usedIDs.
            int nextID;
            do
            {
                nextID = m_rand.Next();
            } while (HasID(nextID));
            m_usedIDs.Add(nextID);
            return nextID;
        }

        public void AddID(int id)
        {
            // Repeated IDs are ignored, so each value is stored only once.
            if (HasID(id))
            {
                return;
            }
            m_usedIDs.Add(id);
        }

        bool HasID(int id)
        {
            for (int i = 0; i < m_usedIDs.Count; i++)
            {
                if (m_usedIDs[i] == id)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

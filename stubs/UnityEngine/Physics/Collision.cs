// Stand-in for UnityEngine's Collision (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// Describes a collision. The stand-in simulates no physics, so none is ever reported; the
    /// members are here for the game's collision handlers.
    /// </summary>
    public partial class Collision
    {
        private Collider m_Collider;
        private ContactPoint[] m_Contacts = new ContactPoint[0];

        public Collider collider { get { return m_Collider; } }

        public ContactPoint[] contacts { get { return m_Contacts; } }

        public ContactPoint GetContact(int index)
        {
            return m_Contacts[index];
        }
    }
}

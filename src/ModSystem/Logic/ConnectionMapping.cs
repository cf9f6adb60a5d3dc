/*
 * Holds one directed link between two board spaces, stored as serialized asset references,
 * together with the operation chosen for it; SetConnectionActiveAction finds a mapping with
 * IsConnection and reads or writes its operation through GetOperation and SetOperation.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    public class ConnectionMapping
    {
        // Variables
        [SerializeField]
        private ModAssetReference<BoardNode> m_origin;
        [SerializeField]
        private ModAssetReference<BoardNode> m_destination;
        [SerializeField]
        private ConnectionSetActiveOperation m_operation;

        // Methods
        public ConnectionMapping(ModAssetReference<BoardNode> origin, ModAssetReference<BoardNode> destination)
        {
            m_origin = origin;
            m_destination = destination;
        }

        public bool IsConnection(BoardNode origin, BoardNode destination)
        {
            // Order matters: a mapping from A to B does not match the pair B to A.
            return m_origin.Asset == origin && m_destination.Asset == destination;
        }

        public void SetOperation(ConnectionSetActiveOperation op)
        {
            m_operation = op;
        }

        public ConnectionSetActiveOperation GetOperation()
        {
            return m_operation;
        }
    }
}

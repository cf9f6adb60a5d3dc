/*
 * Base event passed from a source to a receiver. Its seed and action index together give each
 * action a reproducible random stream. Serialize writes only those two ints, so type, source,
 * receiver and origin flag are not sent.
 */
using System.IO;

namespace ModSystem.Logic
{
    [System.Serializable]
    public class ModEvent
    {
        protected ModEventType m_eventType;

        public ModEvent()
        {
            m_eventType = ModEventType.None;
            // Without a shared generator, Seed and the action index keep their default of zero.
            if ( GameManager.rand != null )
            {
                Seed = GameManager.rand.Next( int.MinValue, int.MaxValue );
                CurrentActionIndex = 0;
            }
        }

        public ModEvent( ModEventType eventType )
        {
            m_eventType = eventType;
            Seed = GameManager.rand.Next( int.MinValue, int.MaxValue );
            CurrentActionIndex = 0;
        }

        public ModEventType EventType { get => m_eventType; set => m_eventType = value; }
        public IEventReceiver Source { get; set; }
        public IEventReceiver Receiver { get; set; }
        public int Seed { get; set; }
        public int CurrentActionIndex { private get; set; }

        private bool m_isOrigin = true;
        public bool IsOrigin { get => m_isOrigin; set => m_isOrigin = value; }

        public virtual void Serialize( System.IO.BinaryWriter writer )
        {
            writer.Write( Seed );
            writer.Write( CurrentActionIndex );
        }

        public virtual void Deserialize( System.IO.BinaryReader reader )
        {
            Seed = reader.ReadInt32();
            CurrentActionIndex = reader.ReadInt32();
        }

        /// <summary>
        /// Replays the seed's sequence and discards CurrentActionIndex values. With index 2 the
        /// first two Next results are skipped, so two peers holding the same seed and index draw
        /// identical values from here on.
        /// </summary>
        public System.Random GetActionRandomness()
        {
            System.Random random = new System.Random( Seed );
            for ( int i = 0; i < CurrentActionIndex; i++ )
            {
                random.Next();
            }
            return random;
        }
    }
}

/*
 * Carries a confirmed weapon hit's hit count, damage and stun duration. They are written after the
 * base event fields as three 16-bit values, and Deserialize must read them back in that same
 * order.
 */
namespace ModSystem.Logic
{
    public class ConfirmHitEvent : ModEvent
    {
        public ConfirmHitEvent() : base( ModEventType.ConfirmWeaponHit )
        {
        }

        public ushort HitCount { get; set; }
        public ushort Damage { get; set; }
        public ushort StunDuration { get; set; }

        /// <summary>
        /// Output is the base's 8 bytes (seed and action index) plus 6 bytes here, 14 in all.
        /// </summary>
        public override void Serialize(System.IO.BinaryWriter writer)
        {
            base.Serialize( writer );
            writer.Write( HitCount );
            writer.Write( Damage );
            writer.Write( StunDuration );
        }

        public override void Deserialize(System.IO.BinaryReader reader)
        {
            base.Deserialize( reader );
            HitCount = reader.ReadUInt16();
            Damage = reader.ReadUInt16();
            StunDuration = reader.ReadUInt16();
        }
    }
}

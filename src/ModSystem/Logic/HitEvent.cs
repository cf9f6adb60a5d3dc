/*
 * Records a HitType and sends it after the base fields as one byte, so only enum values 0 to 255
 * survive a round trip.
 */
namespace ModSystem.Logic
{
    public class HitEvent : ModEvent
    {
        public HitEvent() : base( ModEventType.Hit )
        {
        }

        public HitType HitType { get; set; }

        public override void Serialize(System.IO.BinaryWriter writer)
        {
            base.Serialize( writer );
            writer.Write( (byte) HitType);
        }

        public override void Deserialize(System.IO.BinaryReader reader)
        {
            base.Deserialize( reader );
            HitType = (HitType) reader.ReadByte();
        }
    }
}

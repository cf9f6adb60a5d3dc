/*
 * Adds a hit type, a hit count, damage and a stun duration to a ModEvent and serializes them after
 * the base fields.
 */
using System.IO;

namespace ModSystem.Logic {
    public class WeaponHitEvent : ModEvent {
        public WeaponHitEventType HitType { get; set; }

        public ushort HitCount { get; set; }

        public ushort Damage { get; set; }

        public ushort StunDuration { get; set; }

        public WeaponHitEvent() : base(ModEventType.WeaponHit) { }

        public override void Serialize(BinaryWriter writer) {
            base.Serialize(writer);
            // The hit type is one byte and each of the three counts is a 16-bit value, seven bytes
            // in all. Deserialize must read them in this order.
            writer.Write((byte) HitType);
            writer.Write(HitCount);
            writer.Write(Damage);
            writer.Write(StunDuration);
        }

        public override void Deserialize(BinaryReader reader) {
            base.Deserialize(reader);
            HitType = (WeaponHitEventType) reader.ReadByte();
            HitCount = reader.ReadUInt16();
            Damage = reader.ReadUInt16();
            StunDuration = reader.ReadUInt16();
        }
    }
}

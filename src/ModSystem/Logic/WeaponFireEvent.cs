/*
 * Describes a weapon shot as an origin, a rotation, a seed and a hit decider. These are serialized
 * after the base fields in that order.
 */
using System.IO;

using UnityEngine;

namespace ModSystem.Logic {
    public class WeaponFireEvent : ModEvent {
        /// <summary>
        /// Serialize does not write this field, so a deserialized event does not get it from the
        /// stream.
        /// </summary>
        private bool m_isSource;
        public Vector3 Origin { get; set; }

        public Quaternion Direction { get; set; }

        public ushort Seed { get; set; }

        public WeaponHitDecider HitDecider { get; set; }

        public bool IsSourceClient {
            get => m_isSource;
            set => m_isSource = value;
        }

        public WeaponFireEvent() : base(ModEventType.WeaponFire) { }

        public override void Serialize(BinaryWriter writer) {
            base.Serialize(writer);
            writer.Write(Origin);
            writer.Write(Direction);
            writer.Write(Seed);
            // The enum is written as one byte, so only values 0–255 come back unchanged.
            writer.Write((byte) HitDecider);
        }

        public override void Deserialize(BinaryReader reader) {
            base.Deserialize(reader);
            Origin = reader.ReadVector3();
            Direction = reader.ReadQuaternion();
            Seed = reader.ReadUInt16();
            HitDecider = (WeaponHitDecider) reader.ReadByte();
        }
    }
}

/*
 * Adds a spawn index, a starting network id, a prefab index and a transform index to a ModEvent.
 * They are serialized after the base fields as byte, int32, byte and byte.
 */
using System.IO;

using UnityEngine;

namespace ModSystem.Logic {
    public class SpawnerSpawnPrefabEvent : ModEvent {
        public byte SpawnIndex { get; set; }

        public int StartingNetID { get; set; }

        public byte PrefabIndex { get; set; }

        public byte TransformIndex { get; set; }

        public SpawnerSpawnPrefabEvent() : base(ModEventType.SpawnerSpawnPrefab) { }

        public override void Serialize(BinaryWriter writer) {
            base.Serialize(writer);
            writer.Write(SpawnIndex);
            writer.Write(StartingNetID);
            writer.Write(PrefabIndex);
            writer.Write(TransformIndex);
        }

        /// <summary>
        /// Reads must follow the order Serialize writes, which is seven bytes after the base data.
        /// </summary>
        public override void Deserialize(BinaryReader reader) {
            base.Deserialize(reader);
            SpawnIndex = reader.ReadByte();
            StartingNetID = reader.ReadInt32();
            PrefabIndex = reader.ReadByte();
            TransformIndex = reader.ReadByte();
        }
    }
}

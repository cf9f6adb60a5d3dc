/*
 * Adds two Vector3 arrays, positions and Euler orientations, to a ModEvent and writes each as a
 * count followed by its elements, after the base fields. Deserialize reads them in the same order
 * and checks each count against the bytes left in the stream before reading any elements.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ModSystem.Logic {
    public class SpawnPrefabActionEvent : ModEvent {
        public Vector3[] Positions { get; set; }

        public Vector3[] OrientationEulers { get; set; }

        public SpawnPrefabActionEvent() : base(ModEventType.SpawnPrefabAction) {
        }
        
        public override void Serialize(BinaryWriter writer) {
            base.Serialize(writer);
            // Both arrays must be non-null here, because .Length would throw on null. Their
            // lengths are written separately, so the two arrays need not match.
            writer.Write(Positions.Length);
            
            foreach (Vector3 pos in Positions) {
                writer.Write(pos);
            }
            
            writer.Write(OrientationEulers.Length);
            
            foreach (Vector3 euler in OrientationEulers) {
                writer.Write(euler);
            }
        }

        // ReSharper disable Unity.PerformanceAnalysis
        public override void Deserialize(BinaryReader reader) {
            base.Deserialize(reader);
            // ReadElementCount rejects bad counts before the loop reads any Vector3.
            var positionSize = ReadElementCount(reader);
            List<Vector3> positions = new List<Vector3>();
            
            for (int i = 0; i < positionSize; i++) {
                positions.Add(reader.ReadVector3());
            }

            Positions = positions.ToArray();
            
            var eulerSize = ReadElementCount(reader);
            List<Vector3> orientationEulers = new List<Vector3>();

            for (int i = 0; i < eulerSize; i++) {
                orientationEulers.Add(reader.ReadVector3());
            }

            OrientationEulers = orientationEulers.ToArray();
        }

        private static int ReadElementCount(BinaryReader reader) {
            const int vector3Size = sizeof(float) * 3;
            int count = reader.ReadInt32();
            Stream stream = reader.BaseStream;

            // The check assumes 12 bytes per Vector3, so on a seekable stream a count of 10 needs
            // 120 bytes left. The long cast stops count * 12 from overflowing int. A non-seekable
            // stream only gets the negative check.
            if (count < 0 || (stream.CanSeek && (long) count * vector3Size > stream.Length - stream.Position)) {
                throw new InvalidDataException($"Invalid element count {count}.");
            }

            return count;
        }
    }
}

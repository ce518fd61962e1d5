/*
 * Round-trips hand-written object graphs through SerializationWriter and SerializationReader. Leaf
 * and Node implement IFastSerializer themselves, and Deserialize must read the same kinds of value
 * in the same order that Serialize wrote them, because each read takes the next value from the
 * stream. The tests cover a nested graph passed through a GZip stream whose writer is never
 * flushed, finding the end of data with PeekChar, an empty stream, and a stored type name that no
 * longer resolves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Jalvirio.Shared.Serialization;
using Xunit;

namespace Fdm.Tests.JalvirioShared
{
    public class SerializationTests
    {
        public enum Color { Red = 1, Blue = 7 }

        /// <summary>
        /// IPart is the declared type of Parts and Child, so reads pass typeof(IPart) and get back
        /// the concrete Leaf or Node the writer stored.
        /// </summary>
        public interface IPart : IFastSerializer
        {
        }

        public class Leaf : IPart
        {
            public double Value;

            public void Serialize(SerializationWriter sw) { sw.Write(Value); }

            public void Deserialize(SerializationReader sr) { Value = sr.ReadDouble(); }
        }

        public class Node : IPart
        {
            public int Number;
            public string Name;
            public string Missing;
            public DateTime Utc;
            public DateTime Local;
            public Guid Id;
            public Version Version;
            public byte[] Data;
            public List<ushort> Channels;
            public List<Color> Colors;
            public List<string> Texts;
            public List<IPart> Parts;
            public IPart Child;

            /// <summary>
            /// The order of these writes is the contract with Deserialize: swapping two writes
            /// without swapping the matching reads shifts every later value. Child goes through
            /// WriteObject, which stores its type name with it.
            /// </summary>
            public void Serialize(SerializationWriter sw)
            {
                sw.Write(Number);
                sw.Write(Name);
                sw.Write(Missing);
                sw.Write(Utc);
                sw.Write(Local);
                sw.Write(Id);
                sw.Write(Version);
                sw.Write(Data);
                sw.Write(Channels);
                sw.Write(Colors);
                sw.Write(Texts);
                sw.Write(Parts);
                sw.WriteObject(Child);
            }

            public void Deserialize(SerializationReader sr)
            {
                Number = sr.ReadInt32();
                Name = sr.ReadString();
                Missing = sr.ReadString();
                Utc = sr.ReadDateTime();
                Local = sr.ReadDateTime();
                Id = sr.ReadGuid();
                Version = sr.ReadVersion();
                Data = sr.ReadByteArray();
                Channels = sr.ReadList<ushort>();
                Colors = sr.ReadList<Color>();
                Texts = sr.ReadList<string>();
                Parts = sr.ReadList<IPart>();
                Child = sr.ReadObject(typeof(IPart)) as IPart;
            }
        }

        [Fact]
        public void WritesAndReadsBackAnObjectGraphThroughAStreamThatIsNeverFlushed()
        {
            // inner leaves most reference fields null, so reading it back as an element of Parts
            // also covers null strings, arrays and lists inside a nested node.
            var inner = new Node { Number = -5, Name = "inner", Parts = new List<IPart>() };
            var node = new Node
            {
                Number = 42,
                Name = "Gruppe \u00e4",
                Utc = new DateTime(2024, 3, 31, 1, 59, 0, DateTimeKind.Utc),
                Local = new DateTime(2024, 10, 27, 2, 30, 0, DateTimeKind.Local),
                Id = Guid.NewGuid(),
                Version = new Version(7, 60, 2),
                Data = new byte[] { 0, 255, 16 },
                Channels = new List<ushort> { 1, 65535 },
                Colors = new List<Color> { Color.Blue, Color.Red },
                Texts = new List<string> { "a", null },
                Parts = new List<IPart> { new Leaf { Value = 1.5 }, inner, null, new Leaf { Value = -2 } },
                Child = new Leaf { Value = 3.25 }
            };

            var buffer = new MemoryStream();
            // leaveOpen true keeps buffer usable after the GZipStream is disposed at the end of
            // this block, and that disposal is what completes the compressed data.
            using (var zip = new GZipStream(buffer, CompressionMode.Compress, true))
            {
                // As DeviceRecordDataEventArgs does: the writer is neither flushed nor disposed.
                var writer = new SerializationWriter(zip, new Version(1, 0));
                node.Serialize(writer);
                // A value written after the node must come back right after it, which fails if
                // Deserialize reads more or fewer bytes than Serialize wrote.
                writer.Write(7u);
            }

            buffer.Position = 0;
            var copy = new Node();
            using (var reader = new SerializationReader(new GZipStream(buffer, CompressionMode.Decompress)))
            {
                copy.Deserialize(reader);
                Assert.Equal(7u, reader.ReadUInt32());
            }

            Assert.Equal(42, copy.Number);
            Assert.Equal(node.Name, copy.Name);
            Assert.Null(copy.Missing);
            Assert.Equal(node.Utc, copy.Utc);
            // Kind is checked on its own because DateTime equality compares ticks only.
            Assert.Equal(DateTimeKind.Utc, copy.Utc.Kind);
            Assert.Equal(node.Local, copy.Local);
            Assert.Equal(node.Id, copy.Id);
            Assert.Equal(node.Version, copy.Version);
            Assert.Equal(node.Data, copy.Data);
            Assert.Equal(node.Channels, copy.Channels);
            Assert.Equal(node.Colors, copy.Colors);
            Assert.Equal(node.Texts, copy.Texts);
            // The null at index 2 keeps its place, so Parts keeps its count of four and the
            // positions of the elements after it.
            Assert.Equal(4, copy.Parts.Count);
            Assert.Equal(1.5, ((Leaf)copy.Parts[0]).Value);
            Assert.Equal("inner", ((Node)copy.Parts[1]).Name);
            Assert.Equal(-5, ((Node)copy.Parts[1]).Number);
            Assert.Null(copy.Parts[2]);
            Assert.Equal(-2, ((Leaf)copy.Parts[3]).Value);
            Assert.Equal(3.25, ((Leaf)copy.Child).Value);
        }

        [Fact]
        public void OptionalAndMissingValuesAreFoundAsPrinterSettingsReadsThem()
        {
            var buffer = new MemoryStream();
            using (var writer = new SerializationWriter(buffer, new Version(1, 0)))
            {
                writer.Write(true);
                writer.Write(3);
            }

            // MemoryStream.ToArray also works on a closed stream, so the bytes can be taken after
            // the writer is disposed.
            using (var reader = new SerializationReader(new MemoryStream(buffer.ToArray())))
            {
                Assert.True(reader.ReadBoolean());
                // PeekChar looks ahead without consuming: it is not -1 while a value is left and
                // is -1 once the last one has been read, which is how an optional trailing value
                // is found.
                Assert.NotEqual(-1, reader.PeekChar());
                Assert.Equal(3, reader.ReadInt32());
                Assert.Equal(-1, reader.PeekChar());
            }

            // Empty settings (no version, no values): the reader opens, and its first read fails inside Deserialize.
            using (var reader = new SerializationReader(new MemoryStream(new byte[0])))
            {
                Assert.Throws<EndOfStreamException>(() => reader.ReadInt64());
            }
        }

        [Fact]
        public void ATypeThatCannotBeFoundIsASerializationException()
        {
            var buffer = new MemoryStream();
            using (var writer = new SerializationWriter(buffer, new Version(1, 0)))
            {
                writer.WriteObject(new Leaf { Value = 1 });
            }

            // Rename the type in the stream, as when a file is read by a program without that class.
            byte[] bytes = buffer.ToArray();
            // The type name is searched for in the raw bytes read as text; index + 1 is the L
            // after the nested-type separator +, so the name becomes Xeaf, which names no type.
            int index = System.Text.Encoding.UTF8.GetString(bytes).IndexOf("+Leaf", StringComparison.Ordinal);
            bytes[index + 1] = (byte)'X';

            using (var reader = new SerializationReader(new MemoryStream(bytes)))
            {
                // A type name that cannot be resolved makes ReadObject throw
                // SerializationException instead of returning null.
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => reader.ReadObject(typeof(IPart)));
            }
        }
    }
}

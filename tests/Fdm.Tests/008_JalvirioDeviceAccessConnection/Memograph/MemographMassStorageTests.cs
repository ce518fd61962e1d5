/*
 * Writes Memograph M RSG45 record files into a Rec_Data folder under a temporary root. Against
 * them it checks browsing, reading, checksum failures, cancellation, module filtering and the
 * Ecograph T RSG35 client. Frame wraps content in length, control char, CRC16, control char and
 * length. Block nests configuration records inside the first frame, and Values writes one value
 * frame. WriteRecordFile writes a configuration frame and two value frames a minute apart. The
 * tests change, extend or browse that file, and Parse runs a client read and waits for its
 * completion event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.Shared.CRC;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    public class MemographMassStorageTests : IDisposable
    {
        /// <summary>
        /// The same id is written into the configuration frame and into every value frame.
        /// </summary>
        private const uint ConfigId = 7;
        /// <summary>
        /// Time stores offsets from this date. Both sides are UTC, so no time-zone shift enters the
        /// subtraction.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1984, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime First = new DateTime(2026, 3, 1, 8, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Second = First.AddMinutes(1);

        /// <summary>
        /// The root is created only when WriteRecordFile creates Rec_Data below it, so Dispose
        /// checks that it exists first.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "fdm-rsg45-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        // One frame of an RSG45 record file: length, control char, content, CRC16, control char, length.
        private static void Frame(BinaryWriter file, byte controlChar, Action<BinaryWriter> content)
        {
            // The control char is part of the checksummed bytes. A one-value frame gives 31 bytes
            // here, so its length fields hold 34.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(controlChar);
            content(writer);
            writer.Flush();
            byte[] bytes = stream.ToArray();
            var length = (ushort)(bytes.Length + 3);
            file.Write(length);
            file.Write(bytes);
            // The CRC16 uses the AllBits start value and covers the control char and content, but
            // not the length fields.
            file.Write(new CRC16Helper(CRC16Helper.InitialCrcValue.AllBits).ComputeChecksum(bytes));
            file.Write(controlChar);
            file.Write(length);
        }

        /// <summary>
        /// A block is its control char, a U16 length and the content. The length counts those 3
        /// header bytes, so the empty 0xFF block gets length 3.
        /// </summary>
        private static void Block(BinaryWriter w, byte controlChar, Action<BinaryWriter> content)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            content(writer);
            writer.Flush();
            w.Write(controlChar);
            w.Write((ushort)(stream.Length + 3));
            w.Write(stream.ToArray());
        }

        private static void Text(BinaryWriter w, string text)
        {
            // The count byte holds the character count, which equals the byte count for ASCII.
            w.Write((byte)text.Length);
            w.Write(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// Pads to chars UTF-16 characters of two bytes each: "Tank" with 4 takes 8 bytes. Longer
        /// text is not cut and widens the field.
        /// </summary>
        private static void Wide(BinaryWriter w, string text, int chars)
        {
            w.Write(Encoding.Unicode.GetBytes(text.PadRight(chars, '\0')));
        }

        /// <summary>
        /// Whole days since 1984 as U16, then milliseconds into that day as U32, then a zero byte.
        /// First (08:00) gives 28,800,000 ms.
        /// </summary>
        private static void Time(BinaryWriter w, DateTime time)
        {
            TimeSpan since = time - Epoch;
            w.Write((ushort)since.Days);
            w.Write((uint)(since - TimeSpan.FromDays(since.Days)).TotalMilliseconds);
            w.Write((byte)0);
        }

        private static void Values(BinaryWriter file, DateTime time, params float[] levels)
        {
            Frame(file, 0x41, w => // analog/digital values of group 1
            {
                w.Write(ConfigId);
                w.Write(0u);
                w.Write(0u);
                Time(w, time);
                w.Write((byte)0);
                // One flag nibble per level, from the top: one level gives 0x10000000, two give
                // 0x11000000. Aggregate throws on an empty sequence, so at least one level is
                // required.
                w.Write(levels.Select((level, i) => 0x10000000u >> (4 * i)).Aggregate((a, b) => a | b)); // one analog channel each
                foreach (float level in levels)
                {
                    // Each level is a zero U16 followed by the float.
                    w.Write((ushort)0);
                    w.Write(level);
                }
            });
        }

        // A Memograph M RSG45 record file: one analog channel "Level" in group 1 and two stored values.
        private string WriteRecordFile(ushort moduleId = 47, byte groupNameChars = 8)
        {
            string dir = Path.Combine(root, "Rec_Data");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "M0000001.Dat");
            using (var w = new BinaryWriter(File.Create(file)))
            {
                Frame(w, 0x20, c =>
                {
                    c.Write(12345u);
                    c.Write(ConfigId);
                    // This 1 is the value GetFileNumber must return; ConfigId, written just before
                    // it, must not be taken instead.
                    c.Write(1u);
                    Time(c, First);
                    Block(c, 0x10, b =>
                    {
                        b.Write((byte)6);
                        Text(b, "RSG45");
                        Text(b, "Q1234567");
                        Text(b, "V2.01.00");
                        Text(b, "01.00");
                        Text(b, "RSG45");
                        b.Write((byte)4);
                        Wide(b, "Tank", 4);
                        b.Write((byte)4);
                        Wide(b, "TK01", 4);
                        b.Write((ushort)17);
                        // Defaults to 47; the last test writes 99 and expects the browser not to
                        // offer the file to MemographM_RSG45Client.
                        b.Write(moduleId);
                        // The eleventh byte carries groupNameChars. The group block below writes
                        // its name with the same width, so both must agree.
                        b.Write(new byte[] { 1, 0, 0, 0, 1, 1, 0, 8, 8, 4, groupNameChars, 4, 0, 0, 0, 0 });
                    });
                    Block(c, 0x11, b =>
                    {
                        b.Write((ushort)0);
                        b.Write(new byte[] { 2, 0, 0 }); // voltage, current value
                        Wide(b, "Level", 8);
                        Wide(b, "m", 4);
                        b.Write((byte)2);
                        b.Write(0f);
                        b.Write(10f);
                        b.Write((byte)0);
                        Wide(b, string.Empty, 4);
                    });
                    Block(c, 0x14, b =>
                    {
                        b.Write((ushort)1);
                        // The name width comes from the same parameter as the configuration byte,
                        // so a reader using a fixed width would misplace every field after it.
                        Wide(b, "Group 1", groupNameChars);
                        b.Write((short)1);
                        b.Write((byte)0);
                        b.Write((short)1);
                    });
                    Block(c, 0xFF, b => { });
                });
                // The two timestamps are the RecordBegin and RecordEnd the browse test expects.
                Values(w, First, 3.25f);
                Values(w, Second, 4.5f);
            }
            return file;
        }

        [Fact]
        public void BrowsedRecordFileNamesDeviceAndSpanAndItsClientParsesTheValues()
        {
            string file = WriteRecordFile();

            MassStorageBrowseEventArgs browsed;
            using (var browser = new MassStorageFileBrowser())
            {
                browsed = browser.Browse(root);
            }

            MassStorageDeviceRecordInfo info = Assert.Single(browsed.Result);
            Assert.Equal(typeof(MemographM_RSG45Client), info.DeviceClient);
            var config = Assert.IsType<MemographM_RSG45Configuration>(info.DeviceConfiguration);
            Assert.Equal("Q1234567", config.SerialNumber);
            Assert.Equal("Level", config.Channels.Single().Name);
            Assert.Equal(First, info.RecordBegin);
            Assert.Equal(Second, info.RecordEnd);
            Assert.Equal(new[] { file }, info.RecordFiles);

            // The client is built from the type the browser chose, with the serial number as its
            // constructor argument.
            var client = (IDeviceClient)Activator.CreateInstance(info.DeviceClient, config.SerialNumber);
            DeviceRecordDataEventArgs data = null;
            var done = new ManualResetEvent(false);
            client.OnRecordDataChanged += (sender, args) => { data = args; done.Set(); };
            client.BeginReadRecordData(info.RecordFiles, 5);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(20)));

            // The id passed to BeginReadRecordData comes back unchanged in the result.
            Assert.Equal(5u, data.UserEventId);
            var values = data.Result.DataBlock.SelectMany(b => b.Values).Cast<MemographM_RSG45AnalogValue>().ToList();
            Assert.Equal(new[] { 3.25f, 4.5f }, values.Select(v => v.Value));
            Assert.Equal(new[] { First, Second }, values.Select(v => v.TimeStamp));
            Assert.All(values, v => Assert.Equal((ushort)0, v.ChannelNr));
        }

        // A read-out that broke off resumes at the file number in the record file's configuration header (not its id).
        [Fact]
        public void FileNumberIsTakenFromTheConfigurationHeader()
        {
            Assert.Equal(1u, new MemographM_RSG45StorageInterpreter().GetFileNumber(WriteRecordFile()));
        }

        private static DeviceRecordDataEventArgs Parse(string file, IDeviceClient client = null, bool cancelledBefore = false)
        {
            // Without a client given, the RSG45 client with the file's serial number is used.
            client = client ?? new MemographM_RSG45Client("Q1234567");
            if (cancelledBefore)
            {
                // The cancel is issued before any read starts; the cancellation test requires that
                // the following read still completes normally.
                client.CancelReadRecordData();
            }

            DeviceRecordDataEventArgs data = null;
            var done = new ManualResetEvent(false);
            client.OnRecordDataChanged += (sender, args) => { data = args; done.Set(); };
            client.BeginReadRecordData(new List<string> { file }, 1);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(20)));
            return data;
        }

        [Fact]
        public void BlockWithWrongChecksumEndsTheReadingWithAnErrorAndKeepsTheValuesBefore()
        {
            string file = WriteRecordFile();
            byte[] bytes = File.ReadAllBytes(file);
            bytes[bytes.Length - 6] ^= 0xFF; // inside the last value, the checksum no longer fits
            File.WriteAllBytes(file, bytes);

            DeviceRecordDataEventArgs data = Parse(file);

            Assert.True(data.IsErrorOccurred);
            var values = data.Result.DataBlock.SelectMany(b => b.Values).Cast<MemographM_RSG45AnalogValue>();
            // Reading stops at the frame whose CRC fails, and the value from the frame before it
            // is still returned.
            Assert.Equal(new[] { 3.25f }, values.Select(v => v.Value));
        }

        // A data set with a value for a channel that the group no longer holds (an unknown channel left out):
        // that value is skipped and the block stays good.
        [Fact]
        public void ValueBeyondTheChannelsOfTheGroupIsSkipped()
        {
            string file = WriteRecordFile();
            using (var w = new BinaryWriter(File.Open(file, FileMode.Append)))
            {
                // A frame with two levels sets two channel flags, but group 1 holds only one
                // channel. So 7 is kept and 8 is dropped.
                Values(w, Second.AddMinutes(1), 7f, 8f);
            }

            DeviceRecordDataEventArgs data = Parse(file);

            Assert.False(data.IsErrorOccurred);
            var values = data.Result.DataBlock.SelectMany(b => b.Values).Cast<MemographM_RSG45AnalogValue>();
            Assert.Equal(new[] { 3.25f, 4.5f, 7f }, values.Select(v => v.Value));
        }

        [Fact]
        public void ReadAfterACancelledReadIsNotCancelled()
        {
            DeviceRecordDataEventArgs data = Parse(WriteRecordFile(), cancelledBefore: true);

            Assert.False(data.IsCanceled);
            Assert.False(data.IsErrorOccurred);
        }

        // The Ecograph T RSG35 writes its record files as the Memograph M RSG45 does.
        [Fact]
        public void GroupNameIsReadWithTheGroupNameLengthOfTheConfiguration()
        {
            // Both clients read the same file. The wider group name shifts every byte after it, so
            // the values come out right only if the width is taken from the configuration.
            string file = WriteRecordFile(groupNameChars: 12);
            foreach (IDeviceClient client in new IDeviceClient[] { new MemographM_RSG45Client("Q1234567"), new EcographT_RSG35Client("Q1234567") })
            {
                var values = Parse(file, client).Result.DataBlock.SelectMany(b => b.Values).Cast<RecorderAnalogValue>();
                Assert.Equal(new[] { 3.25f, 4.5f }, values.Select(v => v.Value));
            }
        }

        [Fact]
        public void FileOfAnotherModuleIsNotOfferedAsMemographM()
        {
            // The return value is not needed; only the file in root matters.
            WriteRecordFile(99);

            using (var browser = new MassStorageFileBrowser())
            {
                Assert.DoesNotContain(browser.Browse(root).Result, r => r.DeviceClient == typeof(MemographM_RSG45Client));
            }
        }
    }
}

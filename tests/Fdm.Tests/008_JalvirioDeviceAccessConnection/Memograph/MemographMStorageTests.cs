/*
 * Writes a Memograph M record file by hand in big-endian order and reads it back through
 * MemographMClient and MemographMStorageInterpreter. U16, U32, F32, Time and Chars encode single
 * fields, and DataSet frames one data set. WriteRecordFile builds a block of configuration records
 * and a block of data sets in memory. It then joins them under section headers that carry their
 * lengths, and adds a CRC16 of the data sets. Read starts the asynchronous read and blocks on a
 * ManualResetEvent set by the OnRecordDataChanged handler. Each test deletes its file in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.Shared.CRC;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    // A Memograph M record file ("GM" program, big endian): one analog channel "Level" in group 1.
    public class MemographMStorageTests
    {
        private static readonly DateTime Begin = new DateTime(2026, 3, 1, 8, 0, 0);

        /// <summary>
        /// High byte first: 0x1234 is written as 0x12, 0x34. Only the low 16 bits of v are used.
        /// </summary>
        private static void U16(Stream s, int v) { s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

        /// <summary>
        /// The high half goes first, so 86400 (0x00015180) is written as 00 01 51 80.
        /// </summary>
        private static void U32(Stream s, uint v) { U16(s, (int)(v >> 16)); U16(s, (int)v); }

        /// <summary>
        /// BitConverter gives little-endian bytes on usual hosts; reversing them yields the
        /// big-endian float the file expects.
        /// </summary>
        private static void F32(Stream s, float v) { var b = BitConverter.GetBytes(v); Array.Reverse(b); s.Write(b, 0, 4); }

        /// <summary>
        /// Whole seconds since 1984-01-01 as U32, so Begin.AddSeconds(60) is stored exactly 60
        /// above Begin.
        /// </summary>
        private static void Time(Stream s, DateTime t) { U32(s, (uint)(t - new DateTime(1984, 1, 1)).TotalSeconds); }

        /// <summary>
        /// Pads with NUL to fill count bytes: wide text takes count / 2 UTF-16 characters, so
        /// "Level" with 16 becomes 8 characters and 16 bytes. PadRight never shortens text, so text
        /// must fit its width.
        /// </summary>
        private static void Chars(Stream s, string text, int count, bool wide)
        {
            var b = (wide ? Encoding.Unicode : Encoding.ASCII).GetBytes(text.PadRight(wide ? count / 2 : count, '\0'));
            s.Write(b, 0, b.Length);
        }

        /// <summary>
        /// The length byte counts the body plus the seconds and control bytes. It is written before
        /// and after the set, so a value set with a 5-byte body gets length 7 and takes 9 bytes.
        /// The body must stay at or below 253 bytes to fit the byte.
        /// </summary>
        private static void DataSet(Stream s, byte seconds, byte control, Action<Stream> content)
        {
            var body = new MemoryStream();
            content(body);
            // Cast to byte, so a larger body would wrap the length silently.
            var length = (byte)(body.Length + 2);
            s.WriteByte(length);
            s.WriteByte(seconds);
            s.WriteByte(control);
            body.WriteTo(s);
            s.WriteByte(length);
        }

        private static string WriteRecordFile(int maxAnalogChannels = 1)
        {
            var blocks = new MemoryStream();
            blocks.WriteByte(0x10); U16(blocks, 0); // basic
            Chars(blocks, "GMA00001", 8, false); Chars(blocks, "02.01.00", 15, false); Chars(blocks, "Q1234567", 13, false); Chars(blocks, "Tank", 62, true);
            // The first count is the number of analog channel blocks written by the loop below;
            // the second test raises it to 32.
            foreach (var max in new[] { maxAnalogChannels, 0, 0, 0, 1, 1, 1 }) U16(blocks, max); // analog, digital, math, relais, messages, groups, channels per group
            blocks.Write(new byte[] { 0, 7, 0, 3, 7, 0, 0, 0, 0 }, 0, 9); // name lengths, time length 0: seconds since 1984
            // Every channel gets its own 0x11 block with a U16 header and its index, so the file
            // always holds exactly maxAnalogChannels channel blocks.
            for (int channel = 0; channel < maxAnalogChannels; channel++) // analog channel 0, voltage, current value; the others off
            {
                blocks.WriteByte(0x11); U16(blocks, 0);
                U16(blocks, channel); blocks.WriteByte((byte)(channel == 0 ? 2 : 0)); blocks.WriteByte(1); Chars(blocks, "Level", 16, true); Chars(blocks, "m", 8, true);
                U16(blocks, 2); F32(blocks, 0); F32(blocks, 10); blocks.WriteByte(0); Chars(blocks, "", 8, true); U16(blocks, 0);
            }
            blocks.WriteByte(0x14); U16(blocks, 0); // group 1 holds channel 0
            U16(blocks, 1); Chars(blocks, "Group 1", 16, true); U16(blocks, 0); U16(blocks, 0);
            blocks.WriteByte(0x15); U16(blocks, 10); U16(blocks, 1); Chars(blocks, "Alarm", 10, true); // message 1

            var data = new MemoryStream();
            // Seconds bytes 0 and 60 go with the timestamps Begin and Begin + 60 s that the first
            // test asserts for 3.25 and 4.5.
            DataSet(data, 0, 0x41, d => { d.WriteByte(0); F32(d, 3.25f); });
            DataSet(data, 60, 0x41, d => { d.WriteByte(0); F32(d, 4.5f); });
            DataSet(data, 0, 0x09, d => { d.WriteByte(0); Time(d, Begin.AddSeconds(60)); d.WriteByte(1); d.WriteByte(0); d.WriteByte(4); Chars(d, "Full", 8, true); });
            // The test expects 2.5, the last float of this set, as the report's Average.
            DataSet(data, 0, 0x11, d => // daily analysis of channel 0
            {
                Time(d, Begin.AddDays(-1)); Time(d, Begin); U32(d, 86400); d.WriteByte(0);
                F32(d, 1f); Time(d, Begin.AddHours(-20)); F32(d, 5f); Time(d, Begin.AddHours(-2)); F32(d, 2.5f); d.WriteByte(0);
            });

            var file = new MemoryStream();
            // The 12 covers the three U16 written just below (6 bytes) plus the six zero bytes
            // written after the blocks.
            int configLength = (int)blocks.Length + 12;
            U16(file, 0xFE01); U16(file, 3); U16(file, configLength);
            blocks.WriteTo(file);
            file.Write(new byte[6], 0, 6);
            // The 29 adds up to the four header U16 (8 bytes), the two times (8), the five bytes
            // below (5) and the trailer U16, U16 and U32 (8).
            U16(file, 0xFE04); U16(file, 1); U16(file, (int)data.Length + 29); U16(file, 0);
            Time(file, Begin); Time(file, Begin.AddSeconds(60));
            file.Write(new byte[] { 0, 0, 0, 1, 0 }, 0, 5); // groups: 1; standard time
            data.WriteTo(file);
            // The CRC16 is computed over the data-set bytes only, with the NonZero1 start value.
            // It sits between a zero U16 and a zero U32.
            U16(file, 0); U16(file, new CRC16Helper(CRC16Helper.InitialCrcValue.NonZero1).ComputeChecksum(data.ToArray())); U32(file, 0);

            string path = Path.Combine(Path.GetTempPath(), "fdm-gm-" + Guid.NewGuid().ToString("N") + ".Dat");
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }

        private static DeviceRecordDataEventArgs Read(string file)
        {
            // The serial number matches the one stored in the file's basic block.
            IDeviceClient client = new MemographMClient("Q1234567");
            DeviceRecordDataEventArgs read = null;
            var done = new ManualResetEvent(false);
            // The handler is attached before BeginReadRecordData, so a completion raised early is
            // not missed.
            client.OnRecordDataChanged += (sender, args) => { read = args; done.Set(); };
            client.BeginReadRecordData(new List<string> { file }, 1);
            // WaitOne returns false after 20 seconds without the event, so a hung read fails the
            // test instead of blocking it.
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(20)));
            return read;
        }

        [Fact]
        public void RecordFileIsReadIntoMemographMConfigurationValuesReportsAndMessages()
        {
            string file = WriteRecordFile();
            try
            {
                DeviceRecordDataEventArgs read = Read(file);

                Assert.False(read.IsErrorOccurred);
                var block = Assert.IsType<MemographMDataBlock>(Assert.Single(read.Result.DataBlock));
                var config = Assert.IsType<MemographMConfiguration>(block.DeviceConfiguration);
                Assert.Equal("Q1234567", config.SerialNumber);
                Assert.Equal("Level", Assert.IsType<MemographMAnalogChannel>(Assert.Single(config.Channels)).Name);
                Assert.Equal("Group 1", Assert.IsType<MemographMGroup>(Assert.Single(config.Groups)).Name);
                Assert.Equal("Alarm", Assert.IsType<MemographMMessage>(Assert.Single(config.Messages)).Text);

                var values = block.Values.Cast<MemographMAnalogValue>().ToList();
                Assert.Equal(new[] { 3.25f, 4.5f }, values.Select(v => v.Value));
                Assert.Equal(new[] { Begin, Begin.AddSeconds(60) }, values.Select(v => v.TimeStamp));
                Assert.Equal(2.5f, Assert.IsType<MemographMAnalogReport>(Assert.Single(block.Reports)).Average);
                Assert.Equal("Full", Assert.IsType<MemographMTextMessage>(Assert.Single(block.Messages)).Text);

                IDeviceConfiguration fileConfig;
                // ParseConfiguration reads only the configuration section of the same file,
                // separately from the record-data read.
                new MemographMStorageInterpreter().ParseConfiguration(file, out fileConfig);
                Assert.IsType<MemographMAnalogChannel>(Assert.IsType<MemographMConfiguration>(fileConfig).Channels.Single());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void GroupFlagsOfARecorderWith32ChannelsAreRead()
        {
            // Thirty-two channel blocks are written, with only channel 0 switched on. The same two
            // values must still come out of the group flags.
            string file = WriteRecordFile(32);
            try
            {
                DeviceRecordDataEventArgs read = Read(file);

                var values = read.Result.DataBlock.SelectMany(b => b.Values).Cast<MemographMAnalogValue>();
                Assert.Equal(new[] { 3.25f, 4.5f }, values.Select(v => v.Value));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

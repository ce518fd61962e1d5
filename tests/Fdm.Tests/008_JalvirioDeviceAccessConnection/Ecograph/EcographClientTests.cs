/*
 * Reads an Ecograph both online, from a Recorder on a local port over PCW Ethernet, and offline,
 * from storage files built byte by byte here. Configuration, DataBlock and Block assemble the
 * big-endian records that the storage interpreters parse. These are a configuration image of
 * description blocks, followed by data blocks framed by SOH, a length, a checksum and ETX. The
 * online test connects, initializes the client, then waits on one event for each asynchronous read
 * in turn. The file tests write images to a temp folder, parse them with the Ecograph or Ecograph
 * A interpreter, and delete the folder in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Reports;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using PcwRecorder;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    // An Ecograph read online over PCW/TCP from the recorder stand-in (stubs/PcwRecorder), and its storage files.
    [Collection("PCW protocol adapter")]
    public class EcographClientTests
    {
        /// <summary>
        /// Start and end markers of a framed data block.
        /// </summary>
        private const byte SOH = 0x01, ETX = 0x03;
        /// <summary>
        /// Block times are stored as whole seconds counted from this epoch.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1984, 1, 1);
        /// <summary>
        /// Start of recording, shared by the online settings and every built block, so the expected
        /// time stamps derive from it.
        /// </summary>
        private static readonly DateTime Begin = new DateTime(2026, 3, 1, 8, 0, 0);

        /// <summary>
        /// ASCII text in a fixed-width field padded with zero bytes; a text longer than the field
        /// makes CopyTo throw.
        /// </summary>
        private static byte[] Text(string text, int length)
        {
            var bytes = new byte[length];
            Encoding.ASCII.GetBytes(text).CopyTo(bytes, 0);
            return bytes;
        }

        /// <summary>
        /// Big-endian 16-bit field, high byte first: U16(1000) gives 0x03, 0xE8.
        /// </summary>
        private static byte[] U16(int value) => new[] { (byte)(value >> 8), (byte)value };

        /// <summary>
        /// Big-endian 32-bit field; bits above the lowest 32 are dropped.
        /// </summary>
        private static byte[] U32(long value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static byte[] Join(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

        // A description block of the configuration: id, number, length (header included), content.
        private static byte[] Desc(byte id, byte number, byte[] content) => Join(new[] { id, number }, U16(content.Length + 4), content);

        // Ecograph configuration: one analog channel (0..100 %, 1 decimal), one unused digital channel,
        // one group recording the analog channel as average, one system message.
        internal static byte[] Configuration(int resolution = 1000)
        {
            // The general description holds program name, version, serial, tag, message counts and
            // value ranges. The program name starts at byte 5 of the image (after the leading byte
            // and the 4-byte description header), so byte 7 is its third letter, which the tests
            // change from 'U' to 'A'.
            var general = Join(Text("ELU00001", 8), Text("V1.02.03", 10), Text("12345678", 8), Text("Boiler 1", 20),
                U16(1), U16(1), U16(0), U16(1), U16(0), U16(0),      // analog, digital, limits, system, limit, state messages
                U16(0), U16(1000), U16(0x8001), U16(0x7FFE),         // range norm begin/end, under/over range limit
                U16(0x8002), U16(0x7FFF), U16(0x8003), new byte[12]); // under/over range id, invalid id, dummy
            // Analog channel 1 with the given resolution, which scales the raw values. In the
            // tests raw 10 reads as 1 at the default resolution of 1000, and raw 42 reads as 42 at
            // resolution 100.
            var analog = Join(U16(1), Text("Temp", 10), Text("%", 6), U16(1), U16(1), U16(0), Text("KKS", 14),
                U32(0), U32(1000), U32(0), U32(1000), U32(0), U16(resolution), U16(0), Text("", 6), new byte[12]);
            var digital = Join(U16(0), Text("", 10), Text("", 14), U16(0), U16(0), Text("", 6), U16(0), U16(0),
                Text("", 6), Text("", 6), U16(0), U16(0), U16(0), new byte[12]);
            var noChannel = U16(0xFFFF);
            var group = Join(U16(1), Text("Group 1", 18),
                U16(1), noChannel, noChannel, noChannel, noChannel, noChannel,       // analog channel numbers
                U16(0), noChannel, noChannel, noChannel, noChannel, noChannel,       // mode: average
                noChannel, noChannel, noChannel, noChannel, noChannel, noChannel,    // digital channel numbers
                U16(0), new byte[12]);
            // One leading byte, then the general, analog, digital, group and system-message
            // descriptions in id order 0x10 to 0x14.
            return Join(new byte[] { 0x05 }, Desc(0x10, 0, general), Desc(0x11, 1, analog), Desc(0x12, 0, digital),
                Desc(0x13, 1, group), Desc(0x14, 0, Join(Text("Power on", 22), new byte[12])));
        }

        // One data block: two data sets of group 1, a minute apart, with the raw values given.
        internal static byte[] DataBlock(short first, short second, int minutes = 0)
        {
            // A data set is 6 bytes: its length at both ends, the time delta, control 0x40 | 1 for
            // group 1, and the raw value in big-endian order. A delta of 60 puts the second set a
            // minute after the first.
            Func<byte, short, byte[]> set = (delta, raw) => new byte[] { 6, delta, 0x40 | 1, (byte)(raw >> 8), (byte)raw, 6 };
            // With two 6-byte sets the whole block is 22 + 12 = 34 bytes, the size the split test
            // relies on.
            return Block(minutes, set(0, first), set(60, second));
        }

        // One data block of the data sets given (each: length, time delta, control byte, data, length).
        private static byte[] Block(int minutes, params byte[][] sets)
        {
            // Block start in seconds since Epoch, shifted by the given minutes.
            var begin = (long)(Begin.AddMinutes(minutes) - Epoch).TotalSeconds;
            // The length field counts the whole framed block: 18 body bytes around the sets, plus
            // the checksum, the repeated length and ETX, make 22.
            var length = U16(22 + sets.Sum(s => s.Length));
            // The body is SOH, two zero bytes, the length, a zero byte, the begin time, the sets,
            // four zero bytes and an end time one minute after begin.
            var body = Join(new byte[] { SOH }, U16(0), length, new byte[] { 0 }, U32(begin), Join(sets),
                U32(0), U32(begin + 60));
            // Block check character: XOR of every body byte, SOH included, so changing any body
            // byte or this byte breaks the match.
            byte bcc = 0;
            foreach (var b in body) bcc ^= b;
            // The checksum follows the body, then the length again and ETX.
            return Join(body, new[] { bcc }, length, new[] { ETX });
        }

        /// <summary>
        /// Runs a Recorder on a local port, connects, checks the identity from Initialize, then
        /// reads configuration and record data one after the other.
        /// </summary>
        [Fact]
        public void ConfigurationAndRecordDataAreReadFromTheRecorder()
        {
            // The assertions below expect a channel named Temp with upper scale 100 and recorded
            // values 42.5 and -10 from these settings.
            using (var recorder = new Recorder(RecorderSettings.Parse(new[]
            {
                "program=ELU00001", "version=01.02.03", "serial=CPU47110", "tag=Boiler 1",
                "start=2026-03-01 08:00:00", "interval=60", "channel=Temp;%;0;100;1;42.5,-10"
            }), 0))
            {
                // The recorder is started before the connection is made, and the connection takes
                // its Port.
                recorder.Start();
                using (var communication = new PCWEthernetCommunication("127.0.0.1", recorder.Port, 1, 3000, 3000, false, 1))
                {
                    Assert.True(communication.Connect());
                    var client = new EcographClient(communication);
                    var info = client.Initialize();
                    Assert.Equal("ELU00001", info.Name);
                    Assert.Equal("Boiler 1", info.Tag);

                    DeviceConfigDataEventArgs configArgs = null;
                    DeviceRecordDataEventArgs dataArgs = null;
                    // One AutoResetEvent serves both handlers and resets after each successful
                    // wait. Each Begin call therefore needs its own signal, so the reads are
                    // started one at a time.
                    var done = new AutoResetEvent(false);
                    client.OnReadConfiguration += (s, e) => { configArgs = e; done.Set(); };
                    client.OnRecordDataChanged += (s, e) => { dataArgs = e; done.Set(); };

                    // The read runs asynchronously and reports through OnReadConfiguration; the
                    // wait gives it at most 20 seconds.
                    client.BeginReadConfiguration(DeviceClientIds.Client1, 1);
                    Assert.True(done.WaitOne(20000));
                    Assert.Null(configArgs.ErrorMessage);
                    var channel = Assert.IsType<EcographAnalogChannel>(Assert.Single(configArgs.Configuration.Channels));
                    Assert.Equal("Temp", channel.Name);
                    Assert.Equal(100f, channel.UpperScale);

                    client.BeginReadRecordData(DeviceClientIds.Client1, 2);
                    Assert.True(done.WaitOne(20000));
                    // Values of all returned blocks, flattened. With interval=60 they come one
                    // minute apart, starting at Begin.
                    var values = dataArgs.Result.DataBlock.SelectMany(d => d.Values).Cast<EcographAnalogValue>().ToList();
                    Assert.Equal(new[] { 42.5f, -10f }, values.Select(v => v.Value));
                    Assert.Equal(new[] { Begin, Begin.AddMinutes(1) }, values.Select(v => v.TimeStamp));
                }
                // Checked after the connection is disposed but while the recorder is alive: the
                // client must have sent requests starting with DK and DA.
                Assert.Contains(recorder.Requests, r => r.StartsWith("DK"));
                Assert.Contains(recorder.Requests, r => r.StartsWith("DA"));
            }
        }
    
        /// <summary>
        /// Flattens the analog values of all blocks in block order; a value of another class makes
        /// Cast throw.
        /// </summary>
        private static List<float> Values(MassStorageDeviceRecordData data) =>
            data.DataBlock.SelectMany(d => d.Values).Cast<EcographAnalogValue>().Select(v => v.Value).ToList();

        /// <summary>
        /// Creates the folder if needed and writes the joined parts as one file, returning its
        /// path.
        /// </summary>
        private static string WriteFile(string dir, string name, params byte[][] parts)
        {
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, name);
            File.WriteAllBytes(file, Join(parts));
            return file;
        }

        /// <summary>
        /// The file holds a configuration, one block, seven stray zero bytes and a block ten
        /// minutes later. Begin is the first block's start; end is the last block's start plus its
        /// 60-second end field, so 10 + 1 = 11 minutes after Begin.
        /// </summary>
        [Fact]
        public void RecordFileIsRecognizedByProgramAndSpansItsBlocks()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fdm-ecograph-" + Guid.NewGuid().ToString("N"));
            try
            {
                var interpreter = new EcographStorageInterpreter();
                var file = WriteFile(dir, "ecograph.dat", Configuration(), DataBlock(1, 2), new byte[7], DataBlock(3, 4, 10));
                var ecographA = Configuration();
                ecographA[7] = (byte)'A'; // program "ELA..." is an Ecograph A
                var other = WriteFile(dir, "ecograph-a.dat", ecographA, DataBlock(1, 2));

                Assert.Equal(MassStorageQuality.Ok, interpreter.CanParse(file));
                // The Ecograph interpreter declines both an Ecograph A file and a plain text file.
                Assert.Equal(MassStorageQuality.MassStorageNotKnown, interpreter.CanParse(other));
                Assert.Equal(MassStorageQuality.MassStorageNotKnown, interpreter.CanParse(WriteFile(dir, "text.dat", Encoding.ASCII.GetBytes("no recorder file"))));
                Assert.Equal(MassStorageQuality.Ok, interpreter.ParseRecordTimSpan(file, out DateTime? begin, out DateTime? end));
                Assert.Equal(Begin, begin);
                Assert.Equal(Begin.AddMinutes(11), end);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The last block's checksum is broken, so parsing reports damage but keeps the values of
        /// the good block before it.
        /// </summary>
        [Fact]
        public void BlockWithWrongChecksumIsRefused()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fdm-ecograph-" + Guid.NewGuid().ToString("N"));
            try
            {
                var damaged = DataBlock(30, 40, 10);
                // Length - 4 is the checksum byte, which sits before the two length bytes and ETX;
                // XOR with 0x55 changes it.
                damaged[damaged.Length - 4] ^= 0x55;
                var file = WriteFile(dir, "ecograph.dat", Configuration(), DataBlock(10, 20), damaged);
                var data = new MassStorageDeviceRecordData();

                Assert.Equal(MassStorageQuality.MassStorageDamaged, new EcographStorageInterpreter().ParseRecordData(file, data));
                // Raw 10 and 20 at resolution 1000 read as 1 and 2, while the damaged block's 30
                // and 40 are missing.
                Assert.Equal(new[] { 1f, 2f }, Values(data));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // An Ecograph A stores a lone value as "analog single": control byte 10 CCC GGG (channel 1, group 1).
        [Fact]
        public void SingleValueOfAnEcographAIsReadForItsChannel()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fdm-ecograph-" + Guid.NewGuid().ToString("N"));
            try
            {
                var configuration = Configuration();
                configuration[7] = (byte)'A';
                // The data set is 8 bytes: the length, a zero delta, control 0x80 | 1 << 3 | 1 =
                // 0x89, raw value 25, two zero bytes and the length again. At resolution 1000, raw
                // 25 reads as 2.5.
                var file = WriteFile(dir, "ecograph-a.dat", configuration, Block(0, new byte[] { 8, 0, 0x80 | 1 << 3 | 1, 0, 25, 0, 0, 8 }));
                var data = new MassStorageDeviceRecordData();

                Assert.Equal(MassStorageQuality.Ok, new EcographAStorageInterpreter().ParseRecordData(file, data));
                var value = Assert.IsType<EcographAAnalogValue>(Assert.Single(data.DataBlock.SelectMany(d => d.Values)));
                Assert.Equal((ushort)1, value.ChannelNr);
                Assert.Equal(2.5f, value.Value);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SingleValueAndOneByteReportAreReadForTheirChannel()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fdm-ecograph-" + Guid.NewGuid().ToString("N"));
            try
            {
                var time = U32((long)(Begin - Epoch).TotalSeconds);
                // Analog single of channel 2, which the configuration lacks, passed over, then of channel 1, group 1
                // (control 0x80 | 1 << 3 | 1): each the value and two dummy bytes.
                var single = new byte[] { 13, 0, 0x80 | 2 << 3 | 1, 0, 7, 0, 0, 0x80 | 1 << 3 | 1, 0, 42, 0, 0, 13 };
                // Intermediate report (control 0x08): begin, end, period, then min, max and average of the channel,
                // one byte each as its resolution is below 256, the first two with their time.
                var report = Join(new byte[] { 27, 0, 0x08 }, time, time, U32(60), new byte[] { 10 }, time, new byte[] { 90 }, time,
                    new byte[] { 50, 27 });
                // Resolution 100 is what keeps the report values one byte wide and lets raw 42
                // read as 42.
                var file = WriteFile(dir, "ecograph.dat", Configuration(100), Block(0, single, report));
                var data = new MassStorageDeviceRecordData();

                Assert.Equal(MassStorageQuality.Ok, new EcographStorageInterpreter().ParseRecordData(file, data));
                // Only the channel 1 value remains; the channel 2 entry yields nothing.
                Assert.Equal(new[] { 42f }, Values(data));
                var analysis = Assert.IsType<EcographAnalogReport>(Assert.Single(data.DataBlock.SelectMany(d => d.Reports)));
                // At resolution 100 the raw bytes 10, 90 and 50 read unchanged.
                Assert.Equal(new[] { 10f, 90f, 50f }, new[] { analysis.Min, analysis.Max, analysis.Average });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // A batch report (control 0x0C: begin, end, period, users, name, code, number, status, reserve value and text)
        // whose status has bit 4 set, maintenance, and not bit 3, power failure; an Ecograph and an Ecograph A read it alike.
        [Fact]
        public void BatchReportTellsMaintenanceFromPowerFailure()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fdm-ecograph-" + Guid.NewGuid().ToString("N"));
            try
            {
                var time = U32((long)(Begin - Epoch).TotalSeconds);
                // 194 bytes in all: 3 header bytes, three 4-byte fields, 134 zero bytes, status
                // byte 0x10 (bit 4 only), 43 zero bytes and the closing length.
                var batch = Join(new byte[] { 194, 0, 0x0C }, time, time, U32(60), new byte[134], new byte[] { 0x10 }, new byte[43], new byte[] { 194 });
                var ecographA = Configuration();
                ecographA[7] = (byte)'A';
                var data = new MassStorageDeviceRecordData();
                var dataA = new MassStorageDeviceRecordData();

                Assert.Equal(MassStorageQuality.Ok, new EcographStorageInterpreter().ParseRecordData(WriteFile(dir, "ecograph.dat", Configuration(), Block(0, batch)), data));
                Assert.Equal(MassStorageQuality.Ok, new EcographAStorageInterpreter().ParseRecordData(WriteFile(dir, "ecograph-a.dat", ecographA, Block(0, batch)), dataA));
                var report = Assert.IsType<EcographBatchReport>(Assert.Single(data.DataBlock.SelectMany(d => d.Reports)));
                var reportA = Assert.IsType<EcographABatchReport>(Assert.Single(dataA.DataBlock.SelectMany(d => d.Reports)));
                // Ecograph maintenance and power failure come first, then the same two for
                // Ecograph A.
                Assert.Equal(new[] { true, false, true, false }, new[] { report.IsMaintenance, report.IsPowerFailure, reportA.IsMaintenance, reportA.IsPowerFailure });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The .set file holds the configuration and the .dat file three 34-byte blocks; each part
        /// written by the split must start with the configuration.
        /// </summary>
        [Fact]
        public void ReadOutIsSplitAtBlockBoundariesWithTheConfigurationInEachPart()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fdm-ecograph-" + Guid.NewGuid().ToString("N"));
            try
            {
                var configuration = Configuration();
                WriteFile(dir, "FdmAllRecordValues.set", configuration);
                WriteFile(dir, "FdmAllRecordValues.dat", DataBlock(10, 20), DataBlock(30, 40, 10), DataBlock(50, 60, 20));
                var interpreter = new EcographStorageInterpreter();

                // A limit of the configuration length plus 68 bytes fits two blocks in the first
                // part, leaving the last block for a second part.
                var files = interpreter.SplitRecordDataFiles(dir, "FdmAllRecordValues", configuration.Length + 2 * 34);

                Assert.Equal(new[] { configuration.Length + 68L, configuration.Length + 34L }, files.Select(f => new FileInfo(f).Length));
                var values = files.SelectMany(f =>
                {
                    var data = new MassStorageDeviceRecordData();
                    Assert.Equal(MassStorageQuality.Ok, interpreter.ParseRecordData(f, data));
                    return Values(data);
                });
                // Parsing each part alone yields all six values in order, raw 10 to 60 read as 1
                // to 6, so no block was lost or cut.
                Assert.Equal(new[] { 1f, 2f, 3f, 4f, 5f, 6f }, values);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}

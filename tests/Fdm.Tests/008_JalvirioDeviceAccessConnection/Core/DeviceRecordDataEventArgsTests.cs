using System;
using System.IO;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    public class DeviceRecordDataEventArgsTests
    {
        private static void Set(object target, string property, object value)
        {
            target.GetType().GetProperty(property).SetValue(target, value);
        }

        [Fact]
        public void SerializedFileReadsBackTheSameData()
        {
            var clientId = Guid.NewGuid();
            var data = new MassStorageDeviceRecordData(clientId);
            data.Files.Add("/media/sd/M0000001.dat");
            data.Files.Add("/media/sd/M0000002.dat");
            Set(data, "Begin", new DateTime(2026, 3, 1, 8, 0, 0));
            Set(data, "End", new DateTime(2026, 3, 2, 8, 0, 0));
            Set(data, "BeginUTCOffset", TimeSpan.FromHours(1));
            Set(data, "EndUTCOffset", TimeSpan.FromHours(2));
            Set(data, "LastDataBlockKey", "DA42");
            var block = new EcographDataBlock(5);
            block.Groups.AddRange(new ushort[] { 1, 3 });
            Set(block, "UserName", "operator");
            data.DataBlock.Add(block);

            var args = new DeviceRecordDataEventArgs(17) { EventCount = 3 };
            Set(args, "EventIndex", 2u);
            Set(args, "Result", data);
            Set(args, "ErrorMessage", "partly read");
            Set(args, "ErrorKey", DeviceAccessCodes.MassStorageCardNotAvailable);

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gz");
            try
            {
                args.Serialize(file);
                var copy = new DeviceRecordDataEventArgs(file);

                Assert.Equal(17u, copy.UserEventId);
                Assert.Equal(3u, copy.EventCount);
                Assert.Equal(2u, copy.EventIndex);
                Assert.Equal("partly read", copy.ErrorMessage);
                Assert.Equal(DeviceAccessCodes.MassStorageCardNotAvailable, copy.ErrorKey);
                var result = Assert.IsType<MassStorageDeviceRecordData>(copy.Result);
                Assert.Equal(clientId, result.ClientId);
                Assert.Equal("DA42", result.LastDataBlockKey);
                Assert.Equal(data.Files, result.Files);
                Assert.Equal(data.Begin, result.Begin);
                Assert.Equal(data.End, result.End);
                Assert.Equal(TimeSpan.FromHours(1), result.BeginUTCOffset);
                Assert.Equal(TimeSpan.FromHours(2), result.EndUTCOffset);
                var copiedBlock = Assert.IsType<EcographDataBlock>(Assert.Single(result.DataBlock));
                Assert.Equal(block.Number, copiedBlock.Number);
                Assert.Equal(new ushort[] { 1, 3 }, copiedBlock.Groups);
                Assert.Equal("operator", copiedBlock.UserName);
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static DeviceRecordDataEventArgs ArgsWith(EcographConfiguration configuration, params IDeviceValue[] values)
        {
            var block = new EcographDataBlock(1);
            Set(block, "DeviceConfiguration", configuration);
            block.Values.AddRange(values);
            var data = new MassStorageDeviceRecordData(Guid.NewGuid());
            data.DataBlock.Add(block);
            var args = new DeviceRecordDataEventArgs(1);
            Set(args, "Result", data);
            return args;
        }

        private static EcographDataBlock FirstBlock(DeviceRecordDataEventArgs args)
        {
            return (EcographDataBlock)args.Result.DataBlock[0];
        }

        [Fact]
        public void SerializedFileKeepsTheSettingsOfEachChannelType()
        {
            var ecographA = new EcographAAnalogChannel();
            Set(ecographA, "Name", "Boiler");
            Set(ecographA, "KKS_Description", "10HAD01CT001");
            Set(ecographA, "LowerScale", -10f);
            Set(ecographA, "UpperScale", 120f);
            Set(ecographA, "FilterTime", 30u);
            Set(ecographA, "Resolution", (ushort)2);
            var memograph = new MemographAnalogChannel();
            Set(memograph, "ReferenzTemp", (ushort)25);
            Set(memograph, "Integration", (ushort)3);
            Set(memograph, "Diff", 0.5f);
            var rsg35 = new EcographT_RSG35AnalogChannel();
            Set(rsg35, "MwTyp", RecorderAnalogChannel.AnalogMwTyp.Counter);
            var math = new EcographT_RSG35MathChannel();
            Set(math, "Input", RecorderMathChannel.MathChannelInput.Energy);
            Set(math, "CommaDigits", (ushort)3);
            var value = new MemographM_RSG45AnalogValue();
            Set(value, "IsHighSpeed", true);
            var configuration = new EcographConfiguration();
            configuration.Channels.AddRange(new IDeviceChannel[] { ecographA, memograph, rsg35, math });

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gz");
            try
            {
                ArgsWith(configuration, value).Serialize(file);
                var block = FirstBlock(new DeviceRecordDataEventArgs(file));

                var channels = block.DeviceConfiguration.Channels;
                var copyA = Assert.IsType<EcographAAnalogChannel>(channels[0]);
                Assert.Equal("Boiler", copyA.Name);
                Assert.Equal("10HAD01CT001", copyA.KKS_Description);
                Assert.Equal(-10f, copyA.LowerScale);
                Assert.Equal(120f, copyA.UpperScale);
                Assert.Equal(30u, copyA.FilterTime);
                Assert.Equal(2, copyA.Resolution);
                var copyMemograph = Assert.IsType<MemographAnalogChannel>(channels[1]);
                Assert.Equal(25, copyMemograph.ReferenzTemp);
                Assert.Equal(3, copyMemograph.Integration);
                Assert.Equal(0.5f, copyMemograph.Diff);
                Assert.Equal(RecorderAnalogChannel.AnalogMwTyp.Counter, Assert.IsType<EcographT_RSG35AnalogChannel>(channels[2]).MwTyp);
                var copyMath = Assert.IsType<EcographT_RSG35MathChannel>(channels[3]);
                Assert.Equal(RecorderMathChannel.MathChannelInput.Energy, copyMath.Input);
                Assert.Equal(3, copyMath.CommaDigits);
                Assert.True(Assert.IsType<MemographM_RSG45AnalogValue>(Assert.Single(block.Values)).IsHighSpeed);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CloneKeepsWhatTheChannelAndValueBasesHold()
        {
            var analog = new EcographAnalogChannel();
            Set(analog, "Number", (ushort)4);
            Set(analog, "Name", "Flow");
            Set(analog, "Unit", "m3/h");
            Set(analog, "Activ", true);
            Set(analog, "CommaDigits", (ushort)2);
            var digital = new EcographDigitalChannel();
            Set(digital, "Number", (ushort)7);
            Set(digital, "Name", "Pump");
            var value = new EcographDigitalValue();
            Set(value, "ChannelNr", (ushort)7);
            Set(value, "TimeStamp", new DateTime(2026, 3, 1, 8, 0, 0));
            Set(value, "Value", true);
            Set(value, "GroupId", (ushort)2);
            var configuration = new EcographConfiguration();
            configuration.Channels.AddRange(new IDeviceChannel[] { analog, digital });

            var block = FirstBlock((DeviceRecordDataEventArgs)ArgsWith(configuration, value).Clone());

            var copyAnalog = Assert.IsType<EcographAnalogChannel>(block.DeviceConfiguration.Channels[0]);
            Assert.Equal(4, copyAnalog.Number);
            Assert.Equal("Flow", copyAnalog.Name);
            Assert.Equal("m3/h", copyAnalog.Unit);
            Assert.True(copyAnalog.Activ);
            Assert.Equal(2, copyAnalog.CommaDigits);
            var copyDigital = Assert.IsType<EcographDigitalChannel>(block.DeviceConfiguration.Channels[1]);
            Assert.Equal(7, copyDigital.Number);
            Assert.Equal("Pump", copyDigital.Name);
            var copyValue = Assert.IsType<EcographDigitalValue>(Assert.Single(block.Values));
            Assert.Equal(7, copyValue.ChannelNr);
            Assert.Equal(new DateTime(2026, 3, 1, 8, 0, 0), copyValue.TimeStamp);
            Assert.True(copyValue.Value);
            Assert.Equal(2, copyValue.GroupId);
        }

        [Fact]
        public void MissingFileIsRefused()
        {
            Assert.Throws<FileNotFoundException>(() => new DeviceRecordDataEventArgs(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gz")));
        }
    }
}

/*
 * Checks that a record-data event and what it carries come back intact after being written to a
 * compressed temp file and read again, or after being cloned. The carried objects include blocks,
 * channels, configurations, reports and messages of several device families. The tests build these
 * objects and fill even non-public setters through the reflection helpers Set and Get. They pass
 * the objects through RoundTrip (Serialize to a file, then the file constructor) or through Clone,
 * and compare each copied value with what was set. ArgsWith and FirstBlock wrap one Ecograph block
 * in a mass-storage result and unwrap it again, so the channel and value tests share one shape.
 * Further tests write browse results and data-amount events to a memory stream through
 * SerializationWriter, and try to read a file that does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Analysis;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Reports;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    public class DeviceRecordDataEventArgsTests
    {
        /// <summary>
        /// Finds public and non-public instance properties, so the tests can set values whose
        /// setters are not public.
        /// </summary>
        private const BindingFlags AnyInstance = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Writes a property by reflection. PropertyInfo.SetValue does not convert boxed numbers,
        /// so callers must pass the exact property type; this is why literals carry suffixes and
        /// casts such as 2u or (ushort)2. An unknown name makes GetProperty return null, and the
        /// call then throws NullReferenceException.
        /// </summary>
        private static void Set(object target, string property, object value)
        {
            target.GetType().GetProperty(property, AnyInstance).SetValue(target, value);
        }

        /// <summary>
        /// Reads a property by reflection with the same binding as Set, for properties that are not
        /// public or are looked up by a name only known at run time.
        /// </summary>
        private static object Get(object target, string property)
        {
            return target.GetType().GetProperty(property, AnyInstance).GetValue(target);
        }

        /// <summary>
        /// Serializes the event to a file and returns a new event built from that file. The finally
        /// block deletes the file whether writing or reading failed, and File.Delete does not throw
        /// if the file was never created.
        /// </summary>
        private static DeviceRecordDataEventArgs RoundTrip(DeviceRecordDataEventArgs args)
        {
            // A fresh GUID name keeps tests from sharing or reusing a file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gz");
            try
            {
                args.Serialize(file);
                return new DeviceRecordDataEventArgs(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Fills every top-level field of the event and of a mass-storage result holding one
        /// Ecograph block, then checks each field after a file round trip. This includes the user
        /// event id 17 given to the constructor.
        /// </summary>
        [Fact]
        public void SerializedFileReadsBackTheSameData()
        {
            var clientId = Guid.NewGuid();
            // The client id passed here must come back as the copy's ClientId.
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

            // EventCount is set through its initializer; the other event fields are set by
            // reflection.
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
                // IsType checks that the concrete result class survived and hands back the typed
                // copy for the field checks.
                var result = Assert.IsType<MassStorageDeviceRecordData>(copy.Result);
                Assert.Equal(clientId, result.ClientId);
                Assert.Equal("DA42", result.LastDataBlockKey);
                Assert.Equal(data.Files, result.Files);
                Assert.Equal(data.Begin, result.Begin);
                Assert.Equal(data.End, result.End);
                Assert.Equal(TimeSpan.FromHours(1), result.BeginUTCOffset);
                Assert.Equal(TimeSpan.FromHours(2), result.EndUTCOffset);
                // Single fails unless exactly one block came back, and IsType then requires it to
                // still be an EcographDataBlock.
                var copiedBlock = Assert.IsType<EcographDataBlock>(Assert.Single(result.DataBlock));
                Assert.Equal(block.Number, copiedBlock.Number);
                // The groups were added as 1 then 3, and the sequence comparison checks that order
                // too.
                Assert.Equal(new ushort[] { 1, 3 }, copiedBlock.Groups);
                Assert.Equal("operator", copiedBlock.UserName);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Wraps one configuration and its values in block number 1 of a mass-storage result with a
        /// fresh client id, inside an event with user id 1. FirstBlock undoes this wrapping on the
        /// copy.
        /// </summary>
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

        /// <summary>
        /// Casts the first block back; this throws InvalidCastException if the copy's first block
        /// has another class.
        /// </summary>
        private static EcographDataBlock FirstBlock(DeviceRecordDataEventArgs args)
        {
            return (EcographDataBlock)args.Result.DataBlock[0];
        }

        /// <summary>
        /// One Ecograph configuration holds channels of four classes from different recorder
        /// families. Each must come back as its own class with its own settings, in the same list
        /// order, because the checks below address them by index.
        /// </summary>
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
            // A value class of another family placed in the Ecograph block, to check that values
            // keep their concrete class just as channels do.
            var value = new MemographM_RSG45AnalogValue();
            Set(value, "IsHighSpeed", true);
            var configuration = new EcographConfiguration();
            configuration.Channels.AddRange(new IDeviceChannel[] { ecographA, memograph, rsg35, math });

            // A file round trip, then the first block of the copy.
            var block = FirstBlock(RoundTrip(ArgsWith(configuration, value)));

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

        /// <summary>
        /// Uses Clone rather than serialization and sets only properties held by the channel and
        /// value base classes. For the analog channel these are number, name, unit, active flag and
        /// decimals; for the digital value they are channel number, time stamp, value and group.
        /// </summary>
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

            // Clone returns object, so the result is cast back before FirstBlock unwraps it.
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

        // Each recorder's block keeps its whole configuration, groups and analysis included, and its reports' own values.
        [Fact]
        public void SerializedFileKeepsTheRecorderConfigurationsAndReports()
        {
            // A Memograph M group with a batch number, internal channel numbers and a batch key;
            // the last two are read back through Get.
            var group = new MemographM_RSG45Group();
            group.Batches.Add(2);
            Set(group, "InternChannelNumbers", new List<short> { 4, 5 });
            Set(group, "BatchKey", (ushort)9);
            var limit = new MemographM_RSG45Limit();
            Set(limit, "Name", "High");
            var batch = new MemographM_RSG45Batch();
            Set(batch, "Description", "Batch 2");
            var analysis = new MemographM_RSG45Analysis();
            Set(analysis, "Dummy", 11u);
            var externalWater = new MemographM_RSG45ExternalWater();
            Set(externalWater, "MaxChannelCount", (ushort)3);
            var applicationSettings = new MemographM_RSG45ApplicationSettings();
            Set(applicationSettings, "IsSelfCalibration", true);
            var config = new MemographM_RSG45Configuration();
            config.Groups.Add(group);
            config.Limits.Add(limit);
            config.Batches.Add(batch);
            config.Messages.Add(new MemographM_RSG45Message { Text = "Door open" });
            Set(config, "Analysis", analysis);
            Set(config, "ExternalWater", externalWater);
            Set(config, "ApplicationSettings", applicationSettings);
            var memographBlock = new MemographM_RSG45DataBlock();
            Set(memographBlock, "DeviceConfiguration", config);
            // Different minimum and maximum offsets show that each field keeps its own value
            // rather than a shared one.
            memographBlock.Reports.Add(new MemographM_RSG45WasteWaterReport { MinUTCOffset = TimeSpan.FromHours(1), MaxUTCOffset = TimeSpan.FromHours(2) });
            var rueb = new MemographM_RSG45RUEBMessage();
            Set(rueb, "StartUTCOffset", TimeSpan.FromHours(2));
            memographBlock.Messages.Add(rueb);
            memographBlock.Messages.Add(new MemographM_RSG45CalibrationMessage { DeviceTag = "Boiler 1", SerialNumber = "CPU47110" });

            var rsg35Group = new EcographT_RSG35Group();
            rsg35Group.Batches.Add(3);
            Set(rsg35Group, "BatchKey", (ushort)6);
            var rsg35Analysis = new EcographT_RSG35Analysis();
            Set(rsg35Analysis, "Dummy", 12u);
            var rsg35Config = new EcographT_RSG35Configuration();
            rsg35Config.Groups.Add(rsg35Group);
            rsg35Config.Messages.Add(new EcographT_RSG35Message { Text = "Power on" });
            Set(rsg35Config, "Analysis", rsg35Analysis);
            var rsg35Block = new EcographT_RSG35DataBlock();
            Set(rsg35Block, "DeviceConfiguration", rsg35Config);

            // An Ecograph C statistics report mixing int, double, enum and list fields.
            var statistics = new EcographCStatisticsReport();
            Set(statistics, "LowToHighSwitchingOperationCount", 4);
            Set(statistics, "TotalCounter", 1234.5);
            Set(statistics, "ReportType", DeviceReportBase.ReportTypes.Daily);
            statistics.DailyOperationTimePartition.Add(0.25);
            var ecographCBlock = new EcographCDataBlock(1);
            ecographCBlock.Reports.Add(statistics);

            // A Data Manager Compact configuration whose analysis list is replaced as a whole by
            // reflection.
            var dataManagerAnalysis = new DataManagerCompactAnalysis();
            Set(dataManagerAnalysis, "Number", (byte)2);
            var dataManagerConfig = new DataManagerCompactConfiguration();
            Set(dataManagerConfig, "SerialNumber", "DM4711");
            Set(dataManagerConfig, "Analysis", new List<DataManagerCompactAnalysis> { dataManagerAnalysis });
            var dataManagerBlock = new DataManagerCompactDataBlock();
            Set(dataManagerBlock, "DeviceConfiguration", dataManagerConfig);

            // each family's batch reports and text messages keep their own values
            var ownValues = new Dictionary<string, object> { { "Dummy", "D" }, { "StartUserName", "Anna" }, { "StopUserName", "Ben" }, { "Code", "C7" }, { "ReserveValue", 2.5 }, { "ReserveText", "spare" },
                { "IsLimitFailure", true }, { "IsPowerFailure", true }, { "IsDeviceError", true }, { "IsMaintenance", true }, { "IsUnitNotReleased", true },
                { "Reserve", "R1" }, { "InternalNumber", 7 }, { "ChannelNr", 3 } };
            // Batch reports come first and text messages last. The copy is rebuilt as reports
            // followed by messages, so index i of the copies lines up with items[i] only in this
            // order.
            var items = new List<object> { new MemographSBatchReport(), new EcographBatchReport(), new EcographABatchReport(), new MemographBatchReport(),
                new EcographCTextMessage(), new EcographTextMessage(), new EcographATextMessage(), new MemographSTextMessage() };
            // Picks the entries of ownValues that the item's class exposes as a public property.
            // GetProperty with no flags finds public members only, so a key the class lacks is
            // skipped rather than set. The same filter later drives the checks.
            Func<object, IEnumerable<KeyValuePair<string, object>>> valuesOf = item => ownValues.Where(pair => item.GetType().GetProperty(pair.Key) != null);
            // Each value is boxed as the dictionary literal typed it (int, double, bool or
            // string), so a property of another numeric type with a matching name would make
            // SetValue throw.
            items.ForEach(item => valuesOf(item).ToList().ForEach(pair => Set(item, pair.Key, pair.Value)));
            var ownValuesBlock = new EcographCDataBlock(2);
            // OfType splits the mixed list into reports and messages, keeping the order within
            // each.
            ownValuesBlock.Reports.AddRange(items.OfType<IDeviceReport>());
            ownValuesBlock.Messages.AddRange(items.OfType<IDeviceMessage>());

            var data = new MassStorageDeviceRecordData(Guid.NewGuid());
            // Five blocks of different families go in one result, and the checks below address
            // them by this index.
            data.DataBlock.AddRange(new IDeviceDataBlock[] { memographBlock, rsg35Block, ecographCBlock, dataManagerBlock, ownValuesBlock });
            var args = new DeviceRecordDataEventArgs(1);
            Set(args, "Result", data);

            // A single round trip covers all five blocks.
            var blocks = RoundTrip(args).Result.DataBlock;

            var copy = Assert.IsType<MemographM_RSG45Configuration>(blocks[0].DeviceConfiguration);
            var copiedGroup = Assert.Single(copy.Groups);
            Assert.Equal(new ushort[] { 2 }, copiedGroup.Batches);
            // Get returns object, so the list is cast before its elements are compared.
            Assert.Equal(new short[] { 4, 5 }, (List<short>)Get(copiedGroup, "InternChannelNumbers"));
            // Compared as boxed objects, so the expected value is cast to ushort: a boxed int 9
            // would not equal a boxed ushort 9.
            Assert.Equal((ushort)9, Get(copiedGroup, "BatchKey"));
            Assert.Equal("High", Assert.Single(copy.Limits).Name);
            Assert.Equal("Batch 2", Assert.Single(copy.Batches).Description);
            Assert.Equal("Door open", Assert.Single(copy.Messages).Text);
            Assert.Equal(11u, copy.Analysis.Dummy);
            Assert.Equal((ushort)3, copy.ExternalWater.MaxChannelCount);
            Assert.True(copy.ApplicationSettings.IsSelfCalibration);
            var wasteWater = Assert.IsType<MemographM_RSG45WasteWaterReport>(Assert.Single(blocks[0].Reports));
            Assert.Equal(TimeSpan.FromHours(1), wasteWater.MinUTCOffset);
            Assert.Equal(TimeSpan.FromHours(2), wasteWater.MaxUTCOffset);
            Assert.Equal(TimeSpan.FromHours(2), Assert.IsType<MemographM_RSG45RUEBMessage>(blocks[0].Messages[0]).StartUTCOffset);
            var calibration = Assert.IsType<MemographM_RSG45CalibrationMessage>(blocks[0].Messages[1]);
            Assert.Equal("Boiler 1", calibration.DeviceTag);
            Assert.Equal("CPU47110", calibration.SerialNumber);

            var rsg35Copy = Assert.IsType<EcographT_RSG35Configuration>(blocks[1].DeviceConfiguration);
            Assert.Equal(new ushort[] { 3 }, Assert.Single(rsg35Copy.Groups).Batches);
            Assert.Equal((ushort)6, Get(rsg35Copy.Groups[0], "BatchKey"));
            Assert.Equal("Power on", Assert.Single(rsg35Copy.Messages).Text);
            Assert.Equal(12u, rsg35Copy.Analysis.Dummy);

            var statisticsCopy = Assert.IsType<EcographCStatisticsReport>(Assert.Single(blocks[2].Reports));
            Assert.Equal(4, statisticsCopy.LowToHighSwitchingOperationCount);
            Assert.Equal(1234.5, statisticsCopy.TotalCounter);
            Assert.Equal(DeviceReportBase.ReportTypes.Daily, statisticsCopy.ReportType);
            Assert.Equal(new[] { 0.25 }, statisticsCopy.DailyOperationTimePartition);

            var dataManagerCopy = Assert.IsType<DataManagerCompactConfiguration>(blocks[3].DeviceConfiguration);
            Assert.Equal((byte)2, Assert.Single(dataManagerCopy.Analysis).Number);
            // The serial number is read through Clone of the copied configuration, so both the
            // round trip and Clone must keep it.
            Assert.Equal("DM4711", ((DataManagerCompactConfiguration)dataManagerCopy.Clone()).SerialNumber);

            // The fifth block's reports then its messages, in the order they were stored.
            var copies = blocks[4].Reports.Cast<object>().Concat(blocks[4].Messages).ToList();
            // The class of every copy must match the original at the same index before the values
            // are compared.
            Assert.Equal(items.Select(item => item.GetType()), copies.Select(item => item.GetType()));
            for (int i = 0; i < copies.Count; i++)
            {
                // Only values that were set on the original are checked on its copy.
                foreach (var pair in valuesOf(items[i]))
                {
                    Assert.Equal(pair.Value, Get(copies[i], pair.Key));
                }
            }
        }

        // A browse result keeps its error files and each record's files and quality when serialized.
        [Fact]
        public void BrowseResultKeepsEachRecordsFilesAndQuality()
        {
            // One record info with one file and a damaged quality, in a browse result with one
            // error file.
            var info = new MassStorageDeviceRecordInfo();
            info.RecordFiles.Add("/media/sd/M0000001.dat");
            Set(info, "Quality", DeviceRecordData.MassStorageQuality.MassStorageDamaged);
            var args = new MassStorageBrowseEventArgs("/media/sd");
            Set(args, "Result", new List<MassStorageDeviceRecordInfo> { info });
            args.ErrorFiles.Add("LB_data.dat");
            // This event type is serialized into a memory stream through a SerializationWriter
            // instead of a file.
            var stream = new MemoryStream();
            args.Serialize(new SerializationWriter(stream, new Version(1, 0)));
            // Rewinds the stream, since the reader would otherwise start at its end.
            stream.Position = 0;
            // An empty event that Deserialize fills.
            var copy = new MassStorageBrowseEventArgs();
            copy.Deserialize(new SerializationReader(stream));

            var copyInfo = Assert.Single(copy.Result);
            Assert.Equal(info.RecordFiles, copyInfo.RecordFiles);
            Assert.Equal(DeviceRecordData.MassStorageQuality.MassStorageDamaged, copyInfo.Quality);
            Assert.Equal(args.ErrorFiles, copy.ErrorFiles);
        }

        // A progress event of a file read-out in percent keeps its file name and percent flag when copied or serialized.
        [Fact]
        public void DataAmountEventKeepsFileNameAndPercentFlag()
        {
            // Of the constructor arguments only FileName and Amount are checked; the percent flag
            // is set afterwards by reflection.
            var args = new DeviceDataAmountEventArgs("Logbooks", 40, 100, 3);
            Set(args, "IsPercentValue", true);
            var stream = new MemoryStream();
            args.Serialize(new SerializationWriter(stream, new Version(1, 0)));
            stream.Position = 0;
            // An event built with another amount, which Deserialize must overwrite.
            var copy = new DeviceDataAmountEventArgs(0);
            copy.Deserialize(new SerializationReader(stream));

            Assert.Equal("Logbooks", copy.FileName);
            Assert.True(copy.IsPercentValue);
            Assert.Equal(40, copy.Amount);
            // The flag must also survive Clone, whose object result is cast back.
            Assert.True(((DeviceDataAmountEventArgs)args.Clone()).IsPercentValue);
        }

        /// <summary>
        /// Building an event from a path that does not exist must throw FileNotFoundException; the
        /// GUID name makes sure no such file is there.
        /// </summary>
        [Fact]
        public void MissingFileIsRefused()
        {
            Assert.Throws<FileNotFoundException>(() => new DeviceRecordDataEventArgs(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gz")));
        }
    }
}

/*
 * Round-trips a DeviceRecordDataEventArgs carrying mass-storage record data through Serialize and
 * the file-path constructor, comparing each field that was set. Values go in through the Set
 * helper, which assigns by reflection. A second test checks that the constructor throws
 * FileNotFoundException for a path that does not exist.
 */
using System;
using System.IO;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    public class DeviceRecordDataEventArgsTests
    {
        /// <summary>
        /// GetProperty(string) finds only public properties; for an unknown name it returns null,
        /// and SetValue then throws a NullReferenceException.
        /// </summary>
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
            // The begin and end times are a day apart, and their UTC offsets (one and two hours)
            // differ, so a swap of Begin and End or of their offsets would fail the comparison.
            Set(data, "Begin", new DateTime(2026, 3, 1, 8, 0, 0));
            Set(data, "End", new DateTime(2026, 3, 2, 8, 0, 0));
            Set(data, "BeginUTCOffset", TimeSpan.FromHours(1));
            Set(data, "EndUTCOffset", TimeSpan.FromHours(2));
            Set(data, "LastDataBlockKey", "DA42");
            // The block number given here is read back through Number on the copy.
            var block = new EcographDataBlock(5);
            block.Groups.AddRange(new ushort[] { 1, 3 });
            Set(block, "UserName", "operator");
            data.DataBlock.Add(block);

            // The constructor argument 17 comes back as UserEventId. EventCount is set directly
            // while EventIndex goes through Set, so both ways of assigning are covered.
            var args = new DeviceRecordDataEventArgs(17) { EventCount = 3 };
            Set(args, "EventIndex", 2u);
            Set(args, "Result", data);
            Set(args, "ErrorMessage", "partly read");
            Set(args, "ErrorKey", DeviceAccessCodes.MassStorageCardNotAvailable);

            // A fresh GUID name keeps parallel runs apart; the file is removed in finally.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gz");
            try
            {
                args.Serialize(file);
                // Reading back goes through the constructor that takes a file path, not through a
                // separate load method.
                var copy = new DeviceRecordDataEventArgs(file);

                Assert.Equal(17u, copy.UserEventId);
                Assert.Equal(3u, copy.EventCount);
                Assert.Equal(2u, copy.EventIndex);
                Assert.Equal("partly read", copy.ErrorMessage);
                Assert.Equal(DeviceAccessCodes.MassStorageCardNotAvailable, copy.ErrorKey);
                var result = Assert.IsType<MassStorageDeviceRecordData>(copy.Result);
                Assert.Equal(clientId, result.ClientId);
                Assert.Equal("DA42", result.LastDataBlockKey);
                // The file lists are compared element by element and in order.
                Assert.Equal(data.Files, result.Files);
                Assert.Equal(data.Begin, result.Begin);
                Assert.Equal(data.End, result.End);
                Assert.Equal(TimeSpan.FromHours(1), result.BeginUTCOffset);
                Assert.Equal(TimeSpan.FromHours(2), result.EndUTCOffset);
                // Single requires exactly one block, and IsType requires the block to come back as
                // EcographDataBlock rather than a base type.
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

        [Fact]
        public void MissingFileIsRefused()
        {
            // The path is a fresh GUID in the temp folder, so the file surely does not exist.
            Assert.Throws<FileNotFoundException>(() => new DeviceRecordDataEventArgs(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gz")));
        }
    }
}

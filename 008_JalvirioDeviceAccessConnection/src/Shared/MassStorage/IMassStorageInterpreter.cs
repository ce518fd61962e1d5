using System;
using System.Collections.Generic;
using System.IO;

using Jalvirio.DeviceAccess.Connection.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
    /// <summary>
    ///  Abstract device interface to allow device independent access to device  record data files via USB mass storage.
    /// </summary>
    public interface IMassStorageInterpreter
    {
        /// <summary>
        /// Check whether  this interpreter can be applied on the given file.
        /// </summary>
        /// <param name="file">Path to file to check access allowed or not</param>
        /// <returns>The data availability state as index. If the quality level is less than zero parsing is not allowed.</returns>
        DeviceRecordData.MassStorageQuality CanParse(string file);

        /// <summary>
        /// Calculates the begin and end time of the given record file.
        /// </summary>
        /// <param name="file">Path to file to parse.</param>
        /// <param name="beginTime">Begin time</param>
        /// <param name="endTime">End time</param>
        /// <returns>The data availability state as index. If the quality level is less than zero parsing is not allowed.</returns>
        DeviceRecordData.MassStorageQuality ParseRecordTimSpan(string file, out Nullable<DateTime> beginTime, out Nullable<DateTime> endTime);

        /// <summary>
        /// Read data from  an distinct data block defined by the start and end time within the specified file.
        /// </summary>
        /// <param name="file">Path to file to parse.</param>
        /// <param name="startTime"></param>
        /// <param name="stopTime"></param>
        /// <param name="recordData"></param>
        /// <returns>The data availability state as index. If the quality level is less than zero parsing is not allowed.</returns>
        DeviceRecordData.MassStorageQuality ParseRecordData(string file, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData);

        /// <summary>
        /// Read data from the specified file. 
        /// </summary>
        /// <param name="file">Path to file to parse.</param>
        /// <param name="recordData"></param>
        /// <returns>The data availability state as index. If the quality level is less than zero parsing is not allowed.</returns>
        DeviceRecordData.MassStorageQuality ParseRecordData(string file, MassStorageDeviceRecordData recordData);

        /// <summary>
        /// Read data from  an distinct data block defined by the start and end time within the specified file.
        /// </summary>
        /// <param name="stream">Data stream to parse.</param>
        /// <param name="startTime"></param>
        /// <param name="stopTime"></param>
        /// <param name="recordData"></param>
        /// <returns>The data availability state as index. If the quality level is less than zero parsing is not allowed.</returns>
        DeviceRecordData.MassStorageQuality ParseRecordData(FileStream stream, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData);

        /// <summary>
        /// Read data from the specified file stream.
        /// </summary>
        /// <param name="stream">Data stream to parse.</param>
        /// <param name="recordData"></param>
        /// <returns>The data availability state as index. If the quality level is less than zero parsing is not allowed.</returns>
        DeviceRecordData.MassStorageQuality ParseRecordData(FileStream stream, MassStorageDeviceRecordData recordData);
        
        /// <summary>
        /// Read the device configuration from the specified file.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="config"></param>
        /// <returns>The data availability state as index. If the quality level is less than zero parsing is not allowed.</returns>
        DeviceRecordData.MassStorageQuality ParseConfiguration(string file, out IDeviceConfiguration config); 

        /// <summary>
        /// Read the device configuration from the specified file stream.
        /// </summary>
        /// <param name="stream">Data stream to parse.</param>
        /// <param name="config"></param>
        /// <returns>The data availability state as index. If the quality level is less than zero parsing is not allowed.</returns>
        DeviceRecordData.MassStorageQuality ParseConfiguration(FileStream stream, out IDeviceConfiguration config);

        List<string> DefaultRecordDirectories { get; }
        List<string> RecordFileExtensions { get; }

        /// <summary>
        /// Configuration client type of this wrapper.
        /// </summary>
        Type DeviceClient { get; }
    }
}

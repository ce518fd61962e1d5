/*
 * Declares the internal reader contract for log files. It reads an IStartBlock or a whole ILogFile
 * from a stream, optionally between two DateTime bounds, and reads channel configuration blocks
 * for a given firmware version.
 */
using System;
using System.IO;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
using Jalvirio.DeviceAccess.Connection.Shared;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader {
	public enum LogFileVersion {
		None = 0,
		Version1 = 1,
		Version2 = 2,
		Invalid = 3
	}

	interface ILogFileReader {
		/// <summary>
		/// Both times are nullable, so a reader can report no start or stop time.
		/// </summary>
		DateTime? StartTime { get; }
		DateTime? StopTime { get; }
		int Count { get; }
		IStartBlock ReadStartBlock(Stream stream);
		IStartBlock ReadStartBlockSafe(Stream stream);
		ILogFile ReadLogFile(Stream stream);
		ILogFile ReadLogFile(Stream stream, DateTime startTime, DateTime stopTime);
		/// <summary>
		/// firmwareVersion is a uint, the same type as IStartBlock.FirmwareVersion.
		/// </summary>
		IDataChannelConfigurationBlock ReadChannelConfigurationBlock(Stream stream, uint firmwareVersion);
		IAnalysatorDataChannelConfigurationBlock ReadAnalysatorChannelConfigurationBlock(Stream stream, uint firmwareVersion);
	}


}

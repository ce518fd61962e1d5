/*
 * Converts logbook entries to and from a flat form with one property per stored value. The
 * constructor copies type, timestamp and a daylight-saving flag from an ILogbook. It then derives
 * category, number and user details from whichever block interface the logbook implements,
 * serializes that block with BinaryFormatter into LogbookData, and computes a CRC32 checksum.
 * CreateLogbookFromByteArray goes the other way: it deserializes the stored bytes according to the
 * stored type and wraps the block in the matching logbook class. CalculateChecksum is public, so
 * the same checksum can be recomputed for an existing logbook.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
using Jalvirio.Fdm.Common.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;
using BlockLogbookType = Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.LogbookType;
using IDiagnosticsLogbook = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IDiagnosticsLogbook;
using IHardwareLogbook = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IHardwareLogbook;
using IOperationLogbook = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IOperationLogbook;

namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
	public class LogbookDatabaseWrapper
	{
		/// <summary>
		/// The steps run in this order because Checksum is computed from LogbookData, so the data
		/// must be serialized first; if serialization fails, LogbookData is null.
		/// </summary>
		public LogbookDatabaseWrapper(ILogbook logbook)
		{
			LogbookType = (short)logbook.LogbookType;
			Timestamp = logbook.Timestamp;
			// Only the daylight-saving bit is set here; every other flag stays clear.
			Flags = logbook.DaylightSavingTime ? (short)BlockFlags.DaylightSavingTime : (short)BlockFlags.None;
			InitializeCategory(logbook);
			InitializeNumber(logbook);
			InitializeUserInformation(logbook);
			LogbookData = CreateLogbookData(logbook);
			DataIntegrity = (byte) logbook.DataIntegrity;
			Checksum = CalculateChecksum(logbook, LogbookData);
		}

		public short LogbookType { get; private set; }
		public DateTime Timestamp { get; private set; }
		public short Flags { get; private set; }
		public short Category { get; private set; }
		public int Number { get; private set; }
		public int UserIdentifier { get; private set; }
		public String UserName { get; private set; }
		public byte[] LogbookData { get; private set; }
		public byte DataIntegrity { get; private set; }
		public int Checksum { get; private set; }

		/// <summary>
		/// Enum.ToObject accepts any short, including values with no named member; those reach the
		/// default branch of the private overload and end in a DatabaseException.
		/// </summary>
		public static ILogbook CreateLogbookFromByteArray(short logbookType, Byte[] logbookData)
		{
			var type = (BlockLogbookType)Enum.ToObject(typeof(BlockLogbookType), logbookType);
			return CreateLogbookFromByteArray(type, logbookData);
		}

		/// <summary>
		/// For program logbooks, the block's FileTimestamp is swapped for a fixed value, the block
		/// is serialized and hashed, and the real timestamp is put back. Two program logbooks that
		/// differ only in file timestamp therefore get the same checksum, and the passed
		/// logbookData is not used for them. The logbook object is changed for the length of the
		/// call, so other code reading it meanwhile would see the fixed value. Other logbooks hash
		/// logbookData directly.
		/// </summary>
		public static int CalculateChecksum(ILogbook existingLogbook, byte[] logbookData)
		{
			var programLogbook = existingLogbook as IProgramLogbook;
			if (programLogbook != null)
			{
				var existingTimestamp = programLogbook.ProgramBlock.FileTimestamp;
				programLogbook.ProgramBlock.FileTimestamp = new DateTime(2000, 1, 1);
				var dummyLogbookData = CreateLogbookData(programLogbook);
				var dummyCheckSum = (int)Crc32.Compute(dummyLogbookData);
				programLogbook.ProgramBlock.FileTimestamp = existingTimestamp;
				return dummyCheckSum;
			}
			return (int) Crc32.Compute(logbookData);
		}

		#region Private methods

		/// <summary>
		/// Only diagnostics logbooks carry a category: the single-letter diagnosis code maps to a
		/// LogbookCategory, and an unknown letter or any other logbook type gives NoCategory.
		/// </summary>
		private void InitializeCategory(ILogbook logbook)
		{
			var diagnosticsLogbook = logbook as IDiagnosticsLogbook;
			if (diagnosticsLogbook != null)
			{
				switch (diagnosticsLogbook.DiagnosticsBlock.DiagnosisCategory)
				{
					case 'F':
						Category = (short) LogbookCategory.Failure;
						break;
					case 'M':
						Category = (short) LogbookCategory.Maintenance;
						break;
					case 'C':
						Category = (short) LogbookCategory.OutOfSpecification;
						break;
					case 'S':
						Category = (short) LogbookCategory.FunctionControl;
						break;
					default:
						Category = (short) LogbookCategory.NoCategory;
						break;
				}
			}
			else
			{
				Category = (short) LogbookCategory.NoCategory;
			}
		}

		/// <summary>
		/// Diagnostics logbooks take their diagnosis number and program logbooks are fixed at 1;
		/// any other type leaves Number at its default of 0.
		/// </summary>
		private void InitializeNumber(ILogbook logbook)
		{
			var diagnosticsLogbook = logbook as IDiagnosticsLogbook;
			if (diagnosticsLogbook != null)
			{
				Number = diagnosticsLogbook.DiagnosticsBlock.DiagnosisNumber;
				return;
			}

			var programLogbook = logbook as IProgramLogbook;
			if (programLogbook != null)
			{
				Number = 1;
			}
		}

		/// <summary>
		/// Operation, calibration and analyzer-calibration logbooks supply user id and name from
		/// their block; the checks stop at the first match.
		/// </summary>
		private void InitializeUserInformation(ILogbook logbook)
		{
			var operationLogbook = logbook as IOperationLogbook;
			if (operationLogbook != null)
			{
				UserIdentifier = operationLogbook.ParameterBlock.UserId;
				UserName = operationLogbook.ParameterBlock.UserName;
				return;
			}

			var calibrationLogbook = logbook as ICalibrationLogbook;
			if (calibrationLogbook != null)
			{
				UserIdentifier = calibrationLogbook.CalibrationBlock.UserId;
				UserName = calibrationLogbook.CalibrationBlock.UserName;
				return;
			}

			var analyzerCalibrationLogbook = logbook as IAnalyzerCalibrationLogbook;
			if (analyzerCalibrationLogbook != null)
			{
				UserIdentifier = analyzerCalibrationLogbook.BaseBlock.UserId;
				UserName = analyzerCalibrationLogbook.BaseBlock.UserName;
				return;
			}

			// Fallback for logbook types without user information.
			UserIdentifier = -1;
			UserName = "";
		}

		/// <summary>
		/// Serializes the block of the first interface the logbook matches, checked in the order
		/// below, so a logbook implementing several interfaces is stored by the earliest one.
		/// Returns null when no interface matches, or after logging one of the caught exceptions.
		/// </summary>
		private static byte[] CreateLogbookData(ILogbook logbook)
		{
			BinaryFormatter formatter;
			try
			{
				formatter = new BinaryFormatter();
				using (var stream = new MemoryStream())
				{
					var hardwareLogbook = logbook as IHardwareLogbook;
					if (hardwareLogbook != null)
					{
						formatter.Serialize(stream, hardwareLogbook.HardwareBlock);
						return stream.ToArray();
					}
					var versionLogbook = logbook as IVersionLogbook;
					if (versionLogbook != null)
					{
						formatter.Serialize(stream, versionLogbook.VersionBlock);
						return stream.ToArray();
					}
					var analysatorEventLogbook = logbook as IAnalysatorEventLogbook;
					if (analysatorEventLogbook != null)
					{
						formatter.Serialize(stream, analysatorEventLogbook.AnalysatorBlock);
						return stream.ToArray();
					}
					var diagnosticsLogbook = logbook as IDiagnosticsLogbook;
					if (diagnosticsLogbook != null)
					{
						formatter.Serialize(stream, diagnosticsLogbook.DiagnosticsBlock);
						return stream.ToArray();
					}
					var operationLogbook = logbook as IOperationLogbook;
					if (operationLogbook != null)
					{
						formatter.Serialize(stream, operationLogbook.ParameterBlock);
						return stream.ToArray();
					}
					var calibrationLogbook = logbook as ICalibrationLogbook;
					if (calibrationLogbook != null)
					{
						formatter.Serialize(stream, calibrationLogbook.CalibrationBlock);
						return stream.ToArray();
					}
					var analyzerCalibrationLogbook = logbook as IAnalyzerCalibrationLogbook;
					if (analyzerCalibrationLogbook != null)
					{
						formatter.Serialize(stream, analyzerCalibrationLogbook.BaseBlock);
						return stream.ToArray();
					}
					var programLogbook = logbook as IProgramLogbook;
					if (programLogbook != null)
					{
						formatter.Serialize(stream, programLogbook.ProgramBlock);
						return stream.ToArray();
					}
				}
			}
			catch (ArgumentNullException ane)
			{
				s_logger.Fatal(ane, "LogbookDatabaseWrapper::InitializeLogbookData");
			}
			catch (SerializationException se)
			{
				s_logger.Fatal(se, "LogbookDatabaseWrapper::InitializeLogbookData");
			}
			catch (SecurityException sae)
			{
				s_logger.Fatal(sae, "LogbookDatabaseWrapper::InitializeLogbookData");
			}
			return null;
		}

		/// <summary>
		/// Each type case deserializes the stored block and rebuilds the logbook from the timestamp
		/// and daylight-saving value held in the block itself; program logbooks are built from the
		/// block alone.
		/// </summary>
		private static ILogbook CreateLogbookFromByteArray(BlockLogbookType logbookType, Byte[] logbookData)
		{
			BinaryFormatter formatter;
			IHwBlock hwBlock;
			IVerBlock verBlock;
			IAnalysatorEventBlock analysatorEventBlock;
			IDiagBlock diagBlock;
			IParamBlock paramBlock;
			ICalBaseBlock calBaseBlock;
			IAnalyzerCalBaseBlock analyzerCalBaseBlock;
			IProgramBlock programBlock;
			try
			{
				// LogbookBlockBinder maps the type names found in the stream to the types the
				// formatter creates.
				formatter = new BinaryFormatter { Binder = new LogbookBlockBinder() };
				using (var stream = new MemoryStream(logbookData))
				{
					switch (logbookType)
					{
						case BlockLogbookType.HardwareLogbook:
							hwBlock = (IHwBlock) formatter.Deserialize(stream);
							return new HardwareLogbook(hwBlock.TimeStamp, hwBlock.DaylightSavingTime, hwBlock);
						case BlockLogbookType.VersionLogbook:
							verBlock = (IVerBlock) formatter.Deserialize(stream);
							return new VersionLogbook(verBlock.TimeStamp, verBlock.DaylightSavingTime, verBlock);
						case BlockLogbookType.AnalyzerEventLogbook:
							analysatorEventBlock = (IAnalysatorEventBlock) formatter.Deserialize(stream);
							return new AnalysatorEventLogbook(analysatorEventBlock.TimeStamp,
							                                  analysatorEventBlock.DaylightSavingTime, analysatorEventBlock);
						case BlockLogbookType.DiagnosticsLogbook:
							diagBlock = (IDiagBlock) formatter.Deserialize(stream);
							return new DiagnosticsLogbook(diagBlock.TimeStamp, diagBlock.DaylightSavingTime, diagBlock);
						case BlockLogbookType.OperationLogbook:
							paramBlock = (IParamBlock) formatter.Deserialize(stream);
							return new OperationLogbook(paramBlock.TimeStamp, paramBlock.DaylightSavingTime, paramBlock);
						case BlockLogbookType.CalibrationLogbook:
							calBaseBlock = (ICalBaseBlock) formatter.Deserialize(stream);
							return new CalibrationLogbook(calBaseBlock.TimeStamp, calBaseBlock.DaylightSavingTime, calBaseBlock);
						case BlockLogbookType.AnalyzerCalibrationLogbook:
							analyzerCalBaseBlock = (IAnalyzerCalBaseBlock) formatter.Deserialize(stream);
							return new AnalyzerCalibrationLogbook(analyzerCalBaseBlock.TimeStamp,
							                                      analyzerCalBaseBlock.DaylightSavingTime, analyzerCalBaseBlock);
						case BlockLogbookType.ProgramLogbook:
							programBlock = (IProgramBlock) formatter.Deserialize(stream);
							return new ProgramLogbook(programBlock);
						// An unsupported type is logged, then falls through to the
						// DatabaseException below.
						default:
							s_logger.Error("LogbookDatabaseWrapper::CreateLogbookFromByteArray: Not supported type " + logbookType);
							break;
					}
				}
			}
			catch (ArgumentNullException ane)
			{
				s_logger.Fatal(ane, "LogbookDatabaseWrapper::CreateLogbookFromByteArray");
			}
			catch (SerializationException se)
			{
				s_logger.Fatal(se, "LogbookDatabaseWrapper::CreateLogbookFromByteArray");
			}
			catch (SecurityException sae)
			{
				s_logger.Fatal(sae, "LogbookDatabaseWrapper::CreateLogbookFromByteArray");
			}
			// Reached after an unsupported type or a caught exception. Other exceptions, such as a
			// failed cast when the bytes hold a different block type, propagate unchanged.
			throw new DatabaseException("Cannot convert logbook!");
		}

		private static readonly EventLogger s_logger = EventLogger.Instance;

		#endregion
	}
}

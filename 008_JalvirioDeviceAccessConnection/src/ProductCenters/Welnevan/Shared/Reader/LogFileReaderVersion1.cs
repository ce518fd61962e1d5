/*
 * Parses version-1 binary logbook streams into typed log objects. ReadLogFile first parses the
 * start block only to learn the logbook type and firmware version, then rewinds the stream and
 * hands it to the reader for that type. Each per-type reader builds a LogReader with a lambda that
 * reads the block-specific body. LogReader re-reads the start block with checksumming on, runs the
 * lambda, then reads the stop block and compares its stored CRC32 with the computed one.
 * StartTime, StopTime and Count are shared instance state: every per-type reader resets them, so
 * they describe only the most recent read.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
 using System;
 using System.Diagnostics.CodeAnalysis;
 using System.IO;

 using Blocks;

 using Jalvirio.Shared.Logging;

 using Resources;

 using StartBlock = Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.StartBlock;

 internal partial class LogFileReaderVersion1 : ILogFileReader
 {
  /// <summary>
  /// Earliest timestamp among the blocks accepted by the last read, or null when no block fell
  /// inside the requested range.
  /// </summary>
  public DateTime? StartTime { get; private set; }
  public DateTime? StopTime { get; private set; }
  /// <summary>
  /// Number of blocks accepted by the last read, counting only blocks whose timestamp lay inside
  /// the requested range.
  /// </summary>
  public int Count { get; private set; }
  /// <summary>
  /// Builds a version-1 reader over the stream and returns null when the bytes run out before the
  /// last header field, instead of reading beyond them.
  /// </summary>
  [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
  public IStartBlock ReadStartBlockSafe(Stream stream)
  {
   var reader = new ByteReader(stream, LogFileVersion.Version1);
   var dr = new DataReaderVersion1(reader);
   return ReadStartBlockSafe(dr);
  }

  /// <summary>
  /// Unlike ReadStartBlockSafe, this variant checks no lengths. ReadLogFile uses it and then
  /// rewinds the stream.
  /// </summary>
  [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
  public IStartBlock ReadStartBlock(Stream stream)
  {
   var reader = new ByteReader(stream, LogFileVersion.Version1);
   var dr = new DataReaderVersion1(reader);
   return ReadStartBlock(dr);
  }

  /// <summary>
  /// Reads only a data channel configuration block from the stream's current position, passing the
  /// firmware version through to BlockReader.
  /// </summary>
  [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
  public IDataChannelConfigurationBlock ReadChannelConfigurationBlock(Stream stream, uint firmwareVersion)
  {
   var reader = new ByteReader(stream, LogFileVersion.Version1);
   var dr = new DataReaderVersion1(reader);
   return BlockReader.ReadDataChannelConfigurationBlock(dr, firmwareVersion);
  }

  public IAnalysatorDataChannelConfigurationBlock ReadAnalysatorChannelConfigurationBlock(Stream stream, uint firmwareVersion)
  {
   throw new InvalidOperationException("Analysator logbook not defined for old logbook format.");
  }

  /// <summary>
  /// Reached from ReadLogFile when the start block names this logbook type, so such a file raises
  /// an exception rather than returning null.
  /// </summary>
  private IAnalyzerCalibrationLog ReadAnalyzerCalibrationLog(Stream stream, DateTime startTime, DateTime stopTime, uint firmwareVersion)
  {
   throw new InvalidOperationException("Analyzer calibration logbook not defined for old logbook format.");
  }

  public ILogFile ReadLogFile(Stream stream)
  {
   // The MinValue..MaxValue bounds are inclusive, so every block passes the timestamp filter.
   return ReadLogFile(stream, DateTime.MinValue, DateTime.MaxValue);
  }

  public ILogFile ReadLogFile(Stream stream, DateTime startTime, DateTime stopTime)
  {
   // The header is parsed here only to choose the logbook reader; the chosen reader parses it
   // again.
   var startBlock = ReadStartBlock(stream);

   if (startBlock == null)
   {
    return null;
   }

   // The rewind is required because LogReader.ReadFrom reads the start block again and computes
   // the CRC from the first byte. Without it, parsing would begin mid-file, so the stream must be
   // seekable.
   stream.Seek(0, SeekOrigin.Begin);

   var firmwareVersion = startBlock.FirmwareVersion;
   switch (startBlock.LogbookType)
   {
    case LogbookType.HardwareLogbook:
     return ReadHardwareLog(stream, startTime, stopTime);
    case LogbookType.VersionLogbook:
     return ReadVersionLog(stream, startTime, stopTime);
    case LogbookType.DiagnosticsLogbook:
     return ReadDiagnosisLog(stream, startTime, stopTime);
    case LogbookType.OperationLogbook:
     return ReadParameterLog(stream, startTime, stopTime);
    case LogbookType.CalibrationLogbook:
     return ReadCalibrationLog(stream, startTime, stopTime, firmwareVersion);
    case LogbookType.ProgramLogbook:
     return ReadProgramLog(stream, startTime, stopTime, firmwareVersion);
    case LogbookType.DataLogbook:
     return ReadDataLog(stream, startTime, stopTime, firmwareVersion);
    case LogbookType.AnalyzerCalibrationLogbook:
     return ReadAnalyzerCalibrationLog(stream, startTime, stopTime, firmwareVersion);
    // LogbookType is cast from a byte without validation, so values outside the listed cases land
    // here and yield null.
    default:
     return null;
   }
  }

  /// <summary>
  /// Reads the stat block from the stream
  /// </summary>
  /// <param name="reader">The data reader.</param>
  /// <returns>The read block or null.</returns>
  private static IStartBlock ReadStartBlockSafe(DataReaderVersion1 reader)
  {
   var byteReader = reader.ByteReader;

   // The block is allocated before any check and is simply dropped on each early null return.
   var block = new StartBlock();

   // Integer fields are checked against their exact width. String fields check for only one byte
   // up front, and ReadAsciiStringSafe returning null covers a string whose remaining bytes are
   // missing.
   if (!byteReader.ContainsByteCount(2))
   {
    return null;
   }

   block.Version = reader.ReadUInt16();

   if (!byteReader.ContainsByteCount(1))
   {
    return null;
   }

   block.LogbookType = (LogbookType)reader.ReadUInt8();

   if (!byteReader.ContainsByteCount(4))
   {
    return null;
   }

   block.Size = reader.ReadUInt32();

   if (!byteReader.ContainsByteCount(1))
   {
    return null;
   }

   block.SerialNumber = reader.ReadAsciiStringSafe();
   if (block.SerialNumber == null)
   {
    return null;
   }

   if (!byteReader.ContainsByteCount(1))
   {
    return null;
   }

   block.OrderNumber = reader.ReadAsciiStringSafe();
   if (block.OrderNumber == null)
   {
    return null;
   }

   if (!byteReader.ContainsByteCount(1))
   {
    return null;
   }

   block.OrderIdent = reader.ReadAsciiStringSafe();
   if (block.OrderIdent == null)
   {
    return null;
   }

   if (!byteReader.ContainsByteCount(4))
   {
    return null;
   }

   block.FirmwareVersion = reader.ReadUInt32();

   if (!byteReader.ContainsByteCount(2))
   {
    return null;
   }

   block.FirmwareBuildNumber = reader.ReadUInt16();

   if (!byteReader.ContainsByteCount(1))
   {
    return null;
   }

   block.EnpVersion = reader.ReadAsciiStringSafe();
   if (block.EnpVersion == null)
   {
    return null;
   }

   if (!byteReader.ContainsByteCount(1))
   {
    return null;
   }

   block.DeviceTag = reader.ReadAsciiStringSafe();
   if (block.DeviceTag == null)
   {
    return null;
   }

   if (!byteReader.ContainsByteCount(1))
   {
    return null;
   }

   block.DeviceName = reader.ReadAsciiStringSafe();
   if (block.DeviceName == null)
   {
    return null;
   }

   if (!byteReader.ContainsByteCount(2))
   {
    return null;
   }

   block.ManufacturerId = reader.ReadUInt16();

   return block;
  }

  /// <summary>
  /// Reads the start block from the stream
  /// </summary>
  /// <param name="reader">The data reader.</param>
  /// <returns>The read block or null.</returns>
  private static IStartBlock ReadStartBlock(DataReaderVersion1 reader)
  {
   // Field order and widths here must match ReadStartBlockSafe exactly, because both walk the same
   // header layout byte by byte.
   var startBlock = new StartBlock
   {
    Version = reader.ReadUInt16(),
    LogbookType = (LogbookType)reader.ReadUInt8(),
    Size = reader.ReadUInt32(),
    SerialNumber = reader.ReadAsciiString(),
    OrderNumber = reader.ReadAsciiString(),
    OrderIdent = reader.ReadAsciiString(),
    FirmwareVersion = reader.ReadUInt32(),
    FirmwareBuildNumber = reader.ReadUInt16(),
    EnpVersion = reader.ReadAsciiString(),
    DeviceTag = reader.ReadAsciiString(),
    DeviceName = reader.ReadAsciiString(),
    ManufacturerId = reader.ReadUInt16()
   };

   return startBlock;
  }

  private ICalibrationLog ReadCalibrationLog(Stream stream, DateTime startTime, DateTime stopTime, uint firmwareVersion)
  {
   // Clearing the shared state first keeps values from a previous read from leaking into this one.
   StartTime = null;
   StopTime = null;
   Count = 0;

   var reader = new LogReader<CalibrationLog>(
    (logFile, dataReader) =>
    {
     // The start block's Size is used as the number of log blocks. Every block is read even when
     // filtered out, so the reader stays aligned and the CRC covers it.
     var logBlockCount = logFile.StartBlock.Size;

     for (uint j = 0; j < logBlockCount; ++j)
     {
      CalBlock calBlock = new CalBlock
      {
       BaseBlock = BlockReader.ReadCalBaseBlock(dataReader)
      };
      // A one-byte result count is followed by the result blocks, then a one-byte reference count
      // and the reference blocks, so each list holds at most 255 entries.
      var resultCount = dataReader.ReadUInt8();

      for (var k = 0; k < resultCount; k++)
      {
       var result = BlockReader.ReadCalResultBlock(dataReader, firmwareVersion);
       calBlock.AddResultBlock(result);
      }

      var referenceCount = dataReader.ReadUInt8();

      for (var l = 0; l < referenceCount; l++)
      {
       var reference = BlockReader.ReadCalReferenceBlock(dataReader, firmwareVersion);
       calBlock.AddReferenceBlock(reference);
      }

      // The filter runs only after the whole block, including its nested results and references,
      // has been consumed.
      var timeStamp = calBlock.BaseBlock.TimeStamp;
      if (timeStamp >= startTime && timeStamp <= stopTime)
      {
       logFile.AddCalibrationBlock(calBlock);
       UpdateTimeRange(timeStamp);
       Count++;
      }
     }
    });

   return reader.ReadFrom(stream);
  }

  private IDataLog ReadDataLog(Stream stream, DateTime startTime, DateTime stopTime, uint firmwareVersion)
  {
   StartTime = null;
   StopTime = null;
   Count = 0;
   var reader = new LogReader<DataLog>(
    (logFile, dataReader) =>
    {
     var samplingLog = (DataLog)logFile;

     // A single channel configuration block sits between the start block and the measurement
     // blocks, so it is read before the loop.
     var channelConfigurationBlock = BlockReader.ReadDataChannelConfigurationBlock(dataReader, firmwareVersion);
     samplingLog.ChannelConfiguration = channelConfigurationBlock;

     var logBlockCount = logFile.StartBlock.Size;
     for (uint j = 0; j < logBlockCount; ++j)
     {
      IDataMeasurementBlock dataMeasurementBlock = BlockReader.ReadDataMeasurementBlock(dataReader);
      var timeStamp = dataMeasurementBlock.TimeStamp;
      if (timeStamp >= startTime && timeStamp <= stopTime)
      {
       samplingLog.AddMeasurementBlock(dataMeasurementBlock);
       UpdateTimeRange(timeStamp);
       Count++;
      }
     }
    });

   return reader.ReadFrom(stream);
  }

  private IDiagnosisLog ReadDiagnosisLog(Stream stream, DateTime startTime, DateTime stopTime)
  {
   StartTime = null;
   StopTime = null;
   Count = 0;

   var reader = new LogReader<DiagnosisLog>(
    (logFile, dataReader) =>
    {
     var logBlockCount = logFile.StartBlock.Size;
     for (uint j = 0; j < logBlockCount; ++j)
     {
      var block = BlockReader.ReadDiagBlock(dataReader);
      var timeStamp = block.TimeStamp;
      if (timeStamp >= startTime && timeStamp <= stopTime)
      {
       logFile.AddDiagBlock(block);
       UpdateTimeRange(timeStamp);
       Count++;
      }
     }
    });

   return reader.ReadFrom(stream);
  }

  private IHardwareLog ReadHardwareLog(Stream stream, DateTime startTime, DateTime stopTime)
  {
   StartTime = null;
   StopTime = null;
   Count = 0;

   var reader = new LogReader<HardwareLog>(
    (logFile, dataReader) =>
    {
     var logBlockCount = logFile.StartBlock.Size;
     for (uint j = 0; j < logBlockCount; ++j)
     {
      var block = BlockReader.ReadHwBlock(dataReader);
      var timeStamp = block.TimeStamp;
      if (timeStamp >= startTime && timeStamp <= stopTime)
      {
       logFile.AddHwBlock(block);
       UpdateTimeRange(timeStamp);
       Count++;
      }
     }
    });

   return reader.ReadFrom(stream);
  }

  private IParameterLog ReadParameterLog(Stream stream, DateTime startTime, DateTime stopTime)
  {
   StartTime = null;
   StopTime = null;
   Count = 0;

   var reader = new LogReader<ParameterLog>(
    (logFile, dataReader) =>
    {
     var logBlockCount = logFile.StartBlock.Size;
     for (uint j = 0; j < logBlockCount; ++j)
     {
      var block = BlockReader.ReadParamBlock(dataReader);
      var timeStamp = block.TimeStamp;
      if (timeStamp >= startTime && timeStamp <= stopTime)
      {
       logFile.AddParamBlock(block);
       UpdateTimeRange(timeStamp);
       Count++;
      }
     }
    });

   return reader.ReadFrom(stream);
  }

  private IProgramLog ReadProgramLog(Stream stream, DateTime startTime, DateTime stopTime, uint firmwareVersion)
  {
   StartTime = null;
   StopTime = null;
   Count = 0;

   // FileTimestamp comes from the file's last write time when the stream is a FileStream.
   // Otherwise, or when that time is earlier than the threshold below, the current time is used.
   var timestamp = DateTime.Now;
   var fileStream = stream as FileStream;
   if (fileStream != null)
   {
    var filename = fileStream.Name;
    var fi = new FileInfo(filename);
    fi.Refresh();
    timestamp = fi.LastWriteTime;
    if (timestamp < new DateTime(2000, 1, 2))
    {
     timestamp = DateTime.Now;
    }
   }

   var reader = new LogReader<ProgramLog>(
    (logFile, dataReader) =>
    {
     var logBlockCount = logFile.StartBlock.Size;

     // Consecutive accepted blocks that share a timestamp are numbered. For timestamps A, A, A, B
     // the sequence numbers become default, 1, 2, default. lastDateTime changes only for accepted
     // blocks, so filtered blocks in between do not break a run.
     DateTime? lastDateTime = null;
     var sequenceNumber = 0;
     for (uint j = 0; j < logBlockCount; ++j)
     {
      var block = BlockReader.ReadProgramBlock(dataReader, firmwareVersion);
      block.FileTimestamp = timestamp;
      var timeStamp = block.TimeStamp;
      if (timeStamp >= startTime && timeStamp <= stopTime)
      {
       if (lastDateTime.HasValue && lastDateTime.Value == timeStamp)
       {
        sequenceNumber++;
        block.SequenceNumber = sequenceNumber;
       }
       else
       {
        sequenceNumber = 0;
       }
       lastDateTime = timeStamp;
       logFile.AddProgramBlock(block);
       UpdateTimeRange(timeStamp);
       Count++;
      }
     }
    });

   return reader.ReadFrom(stream);
  }

  private IVersionLog ReadVersionLog(Stream stream, DateTime startTime, DateTime stopTime)
  {
   StartTime = null;
   StopTime = null;
   Count = 0;

   var reader = new LogReader<VersionLog>(
    (logFile, dataReader) =>
    {
     var logBlockCount = logFile.StartBlock.Size;
     for (uint j = 0; j < logBlockCount; ++j)
     {
      var block = BlockReader.ReadVerBlock(dataReader);
      var timeStamp = block.TimeStamp;
      if (timeStamp >= startTime && timeStamp <= stopTime)
      {
       logFile.AddVerBlock(block);
       UpdateTimeRange(timeStamp);
       Count++;
      }
     }
    });

   return reader.ReadFrom(stream);
  }

  /// <summary>
  /// Widens StartTime and StopTime to include the timestamp. For example, accepting 10:05, then
  /// 10:01, then 10:09 yields StartTime 10:01 and StopTime 10:09. The result is the actual extent
  /// of the accepted blocks, not the requested bounds.
  /// </summary>
  private void UpdateTimeRange(DateTime timeStamp)
  {
   if (!StartTime.HasValue)
   {
    StartTime = timeStamp;
   }
   else
   {
    var startTime = StartTime;
    if (startTime.HasValue && startTime.GetValueOrDefault() > timeStamp)
    {
     StartTime = timeStamp;
    }
   }

   if (!StopTime.HasValue)
   {
    StopTime = timeStamp;
    return;
   }

   var stopTime = StopTime;
   if (stopTime.HasValue && stopTime.GetValueOrDefault() < timeStamp)
   {
    StopTime = timeStamp;
   }
  }

  /// <summary>
  /// An object to eliminate redundant code.
  /// </summary>
  /// <typeparam name="T">The log that needs to be read.</typeparam>
  private class LogReader<T> where T : LogFileBase, new()
  {
   private readonly EventLogger _logger;
   /// <summary>
   /// The block-specific body reader supplied by each per-type method. It must consume exactly the
   /// bytes between the start and stop blocks.
   /// </summary>
   private readonly RcDelegate _rcDelegate;

   public LogReader(RcDelegate rcDelegate)
   {
    _rcDelegate = rcDelegate;
    _logger = EventLogger.Instance;
   }

   [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
   public T ReadFrom(Stream stream)
   {
    // Checksumming is switched on before the start block and off before the stop block, so the CRC
    // covers the header and the body but not the stored checksum itself.
    var reader = new ByteReader(stream, LogFileVersion.Version1);
    var dr = new DataReaderVersion1(reader);
    reader.EnableChecksumCalculation = true;

    // StartBlock is assigned before the delegate runs because every delegate reads StartBlock.Size
    // to know how many blocks follow.
    T logFile = new T { StartBlock = ReadStartBlock(dr) };
    _rcDelegate(logFile, dr);

    reader.EnableChecksumCalculation = false;
    // If the delegate consumed too many or too few bytes, the stop block is read from the wrong
    // offset and the CRC comparison below fails.
    logFile.StopBlock = BlockReader.ReadStopBlock(dr);
    ValidateCrc(logFile.StopBlock.Crc32CheckSum, reader.Crc32);
    return logFile;
   }

   /// <summary>
   /// On a mismatch it logs the log type name, then throws a ChecksumException carrying both
   /// values, and the partly built log is never returned.
   /// </summary>
   private void ValidateCrc(uint expected, uint calculated)
   {
    if (expected != calculated)
    {
     _logger.Error("CRC Error Reading " + typeof(T).Name);
     throw new ChecksumException("CRC Error."){CalculatedChecksum = calculated, ExpectedChecksum = expected};
    }
   }

   /// <summary>
   /// Signature of the body reader. It receives the log already holding its start block and the
   /// reader positioned just after that block.
   /// </summary>
   internal delegate void RcDelegate(T logFile, DataReaderVersion1 dataReader);
  }

 }
}

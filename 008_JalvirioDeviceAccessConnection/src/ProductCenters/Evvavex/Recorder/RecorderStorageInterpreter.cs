using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.CRC;
using Jalvirio.Shared.File;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    /// <summary>
    /// Abstract base for a recorder family. A working subclass overrides GetBasicConfiguration,
    /// ParseConfiguration and ParseRecordDataBlock, because the base versions throw. It usually
    /// also overrides IsConfigurationKnown and TryParseDamagedDataBlock, whose base versions always
    /// answer negatively. No file state is kept in fields; every public method opens or wraps its
    /// own reader.
    /// </summary>
    public abstract class RecorderStorageInterpreter : MassStorageInterpreterBase
    {
        #region fields

        /// <summary>
        /// Built once with the NonZero1 initial value and reused by IsCheckSumValid for every
        /// comparison, so all CRC16 checks in this class and its subclasses share that starting
        /// value.
        /// </summary>
        private readonly CRC16Helper crc16Helper;
        /// <summary>
        /// Inclusive lower bound shared by every IsValidDateTime overload; it lies before both eras
        /// used by the timestamp decoders, so any non-negative decoded offset passes the lower
        /// check.
        /// </summary>
        private readonly DateTime MinDateTime = new DateTime(1899, 1, 1, 0, 0, 0);

        #endregion

        #region constructors

        protected RecorderStorageInterpreter()
        {
            crc16Helper = new CRC16Helper(CRC16Helper.InitialCrcValue.NonZero1);
        }

        #endregion

        #region methods

        /// <summary>
        /// Probes a file path without throwing for ordinary failures. A missing file or an
        /// IOException gives MassStorageNotFound, and a wrong first tag or an unrecognised
        /// configuration gives MassStorageNotKnown. Only a subclass whose IsConfigurationKnown
        /// accepts the configuration yields Ok. The file is opened read-only with shared read
        /// access.
        /// </summary>
        public override MassStorageQuality CanParse(string file)
        {
            if (file == null || !File.Exists(file))
            {
                Logger.Info("Can't open the file to read stored record file header. File: " + file);
                return MassStorageQuality.MassStorageNotFound;
            }

            try
            {
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), System.Text.Encoding.Default))
                {
                    // Only the first of the three 16-bit header fields is checked; the other two
                    // are skipped so that IsConfigurationKnown starts reading at byte offset 6.
                    var magicHead = br.ReadUInt16();
                    br.ReadUInt16();
                    br.ReadUInt16();
                    if (magicHead != (ushort)RecorderDataBlockBase.MagicKeys.DataBlockRecordHeader && magicHead != (ushort)RecorderDataBlockBase.MagicKeys.DataBlockRecordBody)
                    {
                        return MassStorageQuality.MassStorageNotKnown;
                    }
                    // The base IsConfigurationKnown always returns false, so with it every file is
                    // MassStorageNotKnown and detection depends on the subclass override.
                    return IsConfigurationKnown(br) ? MassStorageQuality.Ok : MassStorageQuality.MassStorageNotKnown;
                }
            }
            catch (DeviceClientException) { } // ignore device client exceptions
            catch (IOException ioException)
            {
                Logger.Error("RecorderStorageInterpreter.CanParse IOException Error. File: " + file + " Error: " + ioException);
                return MassStorageQuality.MassStorageNotFound;
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderStorageInterpreter.CanParse Exception Error. File: " + file + " Error: " + ex);
            }

            // Reached after a swallowed DeviceClientException or a logged general exception, so
            // both report the file as unknown rather than missing.
            return MassStorageQuality.MassStorageNotKnown;
        }

        /// <summary>
        /// Wraps a caller-supplied stream in a big-endian reader and delegates to the protected
        /// ParseConfiguration hook, reading from the stream's current position. A null stream
        /// returns MassStorageNotFound with config null. Any failure inside the hook reaches the
        /// caller as a DeviceClientException, so callers only need to handle that type.
        /// </summary>
        public override MassStorageQuality ParseConfiguration(FileStream stream, out IDeviceConfiguration config)
        {
            config = null;

            if (stream == null)
            {
                Logger.Fatal("Can't read from stream, because stream is null.");
                return MassStorageQuality.MassStorageNotFound;
            }

            try
            {
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, stream, System.Text.Encoding.Default))
                {
                    // analyze header information
                    return ParseConfiguration(br, out config);
                }
            }
            catch (DeviceClientException)
            {
                // Rethrown unchanged so that device errors raised by the hook keep their own codes
                // instead of being rewrapped as UndefinedException by the general handler below.
                throw;
            }
            catch (IOException ioException)
            {
                // Only the IOException message is carried into the new exception, which is logged
                // before being thrown.
                throw Logger.Error(new DeviceClientException(DeviceAccessCodes.UndefinedException, DeviceAccessCatgories.RecorderCommunication, ioException.Message));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter.ParseConfiguration Exception. File: " + stream.Name);
                throw new DeviceClientException(DeviceAccessCodes.UndefinedException, DeviceAccessCatgories.RecorderCommunication, ex.Message);
            }
        }

        /// <summary>
        /// Parses the configuration, then every data block from there to the end of the stream,
        /// letting ParseRecordDataBlock filter by startTime and stopTime and fill recordData. A
        /// null stream is an argument error, not a quality result. The block loop starts wherever
        /// ParseConfiguration leaves the position, so both must use the same reader.
        /// </summary>
        public override MassStorageQuality ParseRecordData(FileStream stream, DateTime startTime, DateTime stopTime,
                                                           MassStorageDeviceRecordData recordData)
        {
            if (stream == null)
            {
                throw Logger.Fatal(new ArgumentException("RecorderStorageInterpreter.ParseRecordData stream cannot be null!"));
            }

            try
            {
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, stream, System.Text.Encoding.Default))
                {
                    // analyze header information
                    IDeviceConfiguration deviceConfig;
                    var state = ParseConfiguration(br, out deviceConfig);
                    if (state != MassStorageQuality.Ok)
                    {
                        Logger.Error("Can't read record data configuration. File: " + stream.Name);
                        // Any non-Ok configuration result, including NotFound or NotKnown, is
                        // reported as MassStorageDamaged, and no block is read.
                        return MassStorageQuality.MassStorageDamaged;
                    }

                    var returnValue = MassStorageQuality.Ok;
                    // Each iteration must move the position forward. Either ParseRecordDataBlock
                    // consumes a block, or the recovery in CanContinueReading moves the reader to
                    // the next block.
                    while (br.BaseStream.Position < br.BaseStream.Length)
                    {
                        // read record data block
                        var entry = br.BaseStream.Position;
                        // The entry position captured just before this call is the block start. It
                        // is passed to recovery so that the damaged-block parser or the forward
                        // scan starts from the beginning of the failed block, not from wherever
                        // the failed parse stopped.
                        var ret = ParseRecordDataBlock(br, startTime, stopTime, recordData, deviceConfig);
                        if (ret != MassStorageQuality.Ok)
                        {
                            Logger.Error("Error while reading data block. Entry position: " + entry + " File: " + stream.Name + " Key Identifier: " + ret);
                            if (!CanContinueReading(br, entry))
                            {
                                return MassStorageQuality.MassStorageDamaged;
                            }
                            if (ret != MassStorageQuality.Ok)
                            {
                                // Recovered failures don't stop the loop. The last non-Ok code
                                // seen is returned at the end, so a file with one bad block
                                // followed by good ones reports that block's code while the
                                // remaining blocks are still parsed.
                                returnValue = ret;
                            }
                        }
                    }
                    return returnValue;
                }
            }
            catch (DeviceClientException)
            {
                throw;
            }
            catch (IOException ioException)
            {
                throw Logger.Error(new DeviceClientException(DeviceAccessCodes.UndefinedException, DeviceAccessCatgories.RecorderCommunication, ioException.Message));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter.ParseRecordData Exception. File: " + stream.Name);
                throw new DeviceClientException(DeviceAccessCodes.UndefinedException, DeviceAccessCatgories.RecorderCommunication, ex.Message);
            }
        }

        /// <summary>
        /// Reads the first and last record timestamps from a file path. The header fields, the
        /// basic configuration, the begin time and the end time are read in that order through one
        /// reader, and each time reader repositions the reader itself. beginTime stays set even
        /// when the end time turns out invalid, so callers must check the returned quality before
        /// using either value.
        /// </summary>
        public override MassStorageQuality ParseRecordTimSpan(string file, out DateTime? beginTime, out DateTime? endTime)
        {
            beginTime = null;
            endTime = null;

            try
            {
                if (file == null || !File.Exists(file))
                {
                    Logger.Info("Can't open the file to read record timespan. File: " + file);
                    return MassStorageQuality.MassStorageNotFound;
                }

                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), System.Text.Encoding.Default))
                {
                    br.ReadUInt16(); // dbConfigurationHeader (uint16)
                    // This second 16-bit field is passed on as the ushort argument of
                    // GetBasicConfiguration, ReadBeginTime and ReadEndTime2; the reader is at
                    // offset 6 when GetBasicConfiguration starts.
                    var configurationSize = br.ReadUInt16(); // dbSize (uint16)
                    br.ReadUInt16(); // CurrentID (uint16)

                    var basicSettings = GetBasicConfiguration(br, configurationSize, true);
                    if (basicSettings == null || basicSettings.ProgramInfo == null)
                    {
                        Logger.Error("Can't read record time span - configuration is invalid. File: " + file);
                        return MassStorageQuality.MassStorageDamaged;
                    }
                    // ReadBeginTime ignores the reader's current position and jumps to the offset
                    // held in the third header field.
                    var realBeginTime = ReadBeginTime(br, basicSettings, configurationSize);
                    if (!realBeginTime.HasValue)
                    {
                        Logger.Error("Can't read record time span - begin time is invalid. File: " + file);
                        return MassStorageQuality.MassStorageDamaged;
                    }
                    beginTime = realBeginTime.Value;
                    // ReadEndTime2 works backwards from the end of the stream, so it doesn't
                    // depend on where ReadBeginTime stopped.
                    var realEndTime = ReadEndTime2(br, basicSettings, configurationSize);
                    if (!realEndTime.HasValue)
                    {
                        Logger.Error("Can't read record time span - end time is invalid. File: " + file);
                        return MassStorageQuality.MassStorageDamaged;
                    }
                    endTime = realEndTime.Value;
                }

                return MassStorageQuality.Ok;
            }
            catch (DeviceClientException)
            {
                // Unlike ParseConfiguration and ParseRecordData, which rethrow
                // DeviceClientException, this method turns it into MassStorageDamaged; IO and
                // other failures are still thrown as DeviceClientException.
                return MassStorageQuality.MassStorageDamaged;
            }
            catch (IOException ioException)
            {
                throw Logger.Error(new DeviceClientException(DeviceAccessCodes.UndefinedException, DeviceAccessCatgories.RecorderCommunication, ioException.Message));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter.ParseRecordTimSpan Exception. File: " + file);
                throw new DeviceClientException(DeviceAccessCodes.UndefinedException, DeviceAccessCatgories.RecorderCommunication, ex.Message);
            }
        }

        /// <summary>
        /// A new list is built on every access, so a caller that changes the returned list doesn't
        /// change what later callers get; the same holds for RecordFileExtensions.
        /// </summary>
        public override List<string> DefaultRecordDirectories { get { return new List<string> { "Rec_Data" }; } }

        public override List<string> RecordFileExtensions { get { return new List<string> { "Dat" }; } }

        /// <summary>
        /// Returns a copy of the file's leading configuration bytes. It returns an empty array when
        /// the name is empty, the file is shorter than 6 bytes, the first tag is not a record
        /// header or body key, or no MicroConfiguration tag follows the configuration. Failures
        /// never throw; they are merged into quality through GetHigherQuality and logged.
        /// SplitMassStorage uses the returned length as the offset where data blocks start.
        /// </summary>
        public byte[] CopyConfigToStream(string fileName, ref MassStorageQuality quality)
        {
            try
            {
                if (String.IsNullOrEmpty(fileName))
                {
                    quality = GetHigherQuality(quality, MassStorageQuality.MassStorageNotFound);
                    Logger.Error("RecorderStorageInterpreter.CopyConfigToStream filename not valid");
                    return new byte[0];
                }
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read), System.Text.Encoding.Default))
                {
                    //min of length is 6
                    if (br.BaseStream.Length < 6)
                    {
                        quality = GetHigherQuality(quality, MassStorageQuality.MassStorageDamaged);
                        Logger.Error("RecorderStorageInterpreter.CopyConfigToStream Length < 6");
                        return new byte[0];
                    }
                    //first entrypoint shall point to dbConfigurationHeader (0xFE01)
                    var dbEntryPos = br.BaseStream.Position;
                    var magicHead = br.ReadUInt16();
                    if (magicHead != (ushort)RecorderDataBlockBase.MagicKeys.DataBlockRecordHeader && magicHead != (ushort)RecorderDataBlockBase.MagicKeys.DataBlockRecordBody)
                    {
                        quality = GetHigherQuality(quality, MassStorageQuality.MassStorageDamaged);
                        Logger.Error("RecorderStorageInterprter.CopyConfigToStream: Invalid configuration data block start tag.");
                        return new byte[0];
                    }
                    br.ReadUInt16(); // dbSize (uint16)
                    // Although labelled CurrentID, this third 16-bit field is what is used as the
                    // configuration length, measured from the start of the file.
                    var configurationSize = br.ReadUInt16(); // CurrentID (uint16)

                    // Example: with a third field of 288 in a 500-byte file, 0 + 288 + 2 = 290
                    // fits, so the tag at bytes 288 and 289 can be read. In a 289-byte file the
                    // check fails before any read past the end.
                    if (dbEntryPos + configurationSize + 2 > br.BaseStream.Length)
                    {
                        quality = GetHigherQuality(quality, MassStorageQuality.MassStorageDamaged);
                        Logger.Error("RecorderStorageInterprter.CopyConfigToStream: Invalid configuration data block start tag.");
                        return new byte[0];
                    }
                    br.BaseStream.Position = dbEntryPos + configurationSize;
                    if (br.ReadUInt16() != (ushort)RecorderDataBlockBase.MagicKeys.MicroConfiguration)
                    {
                        quality = GetHigherQuality(quality, MassStorageQuality.MassStorageDamaged);
                        Logger.Error("RecorderStorageInterprter.CopyConfigToStream: Invalid configuration data block start tag.");
                        return new byte[0];
                    }
                    br.BaseStream.Position = 0;
                    // Example continued: the array covers bytes 0 to 287 and ends just before the
                    // MicroConfiguration tag, which belongs to the first data block and is not
                    // copied.
                    var bytes = new byte[dbEntryPos + configurationSize];
                    br.BaseStream.Read(bytes, 0, bytes.Length);
                    return bytes;
                }
            }
            catch (Exception ex)
            {
                quality = GetHigherQuality(quality, MassStorageQuality.MassStorageDamaged);
                Logger.Error(ex, "RecorderStorageInterprter.CopyConfigToStream General Key. ");
            }
            return new byte[0];
        }

        /// <summary>
        /// Splits a file larger than maxFileSize into files named after the source with -0.dat,
        /// -1.dat and so on, in the source's directory. Each chunk starts with the configuration
        /// prefix from CopyConfigToStream and continues with the next run of data bytes. A run is
        /// cut right after an Eof tag once the position has reached the chunk's limit. A missing
        /// file or a non-positive size returns an empty list, and a file no larger than maxFileSize
        /// is returned as is, without copying. Any exception marks quality damaged and returns the
        /// names created so far.
        /// </summary>
        public virtual List<String> SplitMassStorage(String fileName, Int32 maxFileSize, ref MassStorageQuality quality)
        {
            var splittedStg = new List<String>();
            try
            {
                if (!File.Exists(fileName) || maxFileSize <= 0)
                {
                    quality = GetHigherQuality(quality, MassStorageQuality.MassStorageNotFound);
                    Logger.Error("RecorderStorageInterpreter.SplitMassStorage Key. Invalid arguments.");
                    return splittedStg;
                }

                //if the current file is smaller than the the maxFileSizem just return the same file
                if (new FileInfo(fileName).Length <= maxFileSize)
                {
                    return new List<String> { fileName };
                }

                //copy the configuration into one byte array
                var configStream = CopyConfigToStream(fileName, ref quality);
                if (configStream == null || configStream.Length <= 0)
                {
                    quality = GetHigherQuality(quality, MassStorageQuality.MassStorageDamaged);
                    Logger.Error("RecorderStorageInterpreter.SplitMassStorage Key with configuration stream.");
                    return splittedStg;
                }

                //Create DiretorySeperator for splittedStg
                var megStrgDir = Path.GetDirectoryName(fileName) + Path.DirectorySeparatorChar;
                if (!Directory.Exists(megStrgDir))
                {
                    Directory.CreateDirectory(megStrgDir);
                }

                var massStrgNameWithoutExt = Path.GetFileNameWithoutExtension(fileName);
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read), System.Text.Encoding.Default))
                {
                    //Copy the configuration
                    br.BaseStream.Position = configStream.Length;

                    // Data copying starts right after the configuration prefix; the prefix itself
                    // is written separately into every chunk.
                    var dbStartPosition = br.BaseStream.Position;
                    // Example: a 2,500-byte file with maxFileSize 1,000 gives 2500 / 1000 + 1 = 3
                    // chunks, with limits at the absolute offsets 1,000, 2,000 and 3,000. The
                    // prefix counts toward the first limit, and a chunk can exceed maxFileSize
                    // because it gets the prefix plus data up to the next cut. If the data runs
                    // out before the last index, the remaining chunks hold only the prefix.
                    var entryCount = br.BaseStream.Length / maxFileSize + 1;

                    for (int i = 0; i < entryCount; i++)
                    {   //Create the name for the splitted stg
                        var megStrgToCreateName = massStrgNameWithoutExt + "-" + i + ".dat";
                        using (var bw = FileHelper.Create(megStrgDir, megStrgToCreateName, false))
                        {
                            bw.Write(configStream, 0, configStream.Length);

                            // Scans two bytes at a time; stopping at Length - 2 keeps each
                            // ReadUInt16 inside the stream.
                            while (br.BaseStream.Position <= br.BaseStream.Length - 2)
                            {
                                var startTag = br.ReadUInt16();
                                if (startTag == (ushort)RecorderDataBlockBase.MagicKeys.MicroConfiguration)
                                {
                                    // Example: for a MicroConfiguration tag at offset 1,000 with
                                    // length field 60, oldPos is 1,002 and the length is read from
                                    // 1,004. The position then jumps to 1,002 + 60 - 4 = 1,058, so
                                    // the next read takes the block's last two bytes, at 1,058 and
                                    // 1,059.
                                    var oldPos = br.BaseStream.Position;
                                    br.ReadUInt16();
                                    var lenght = br.ReadUInt16();
                                    br.BaseStream.Position = oldPos + lenght - 4;
                                }
                                else if (startTag == (ushort)RecorderDataBlockBase.MagicKeys.Eof)
                                {
                                    // Example continued: if those last two bytes are the Eof tag
                                    // and 1,060 is at least (i + 1) * maxFileSize, the chunk ends
                                    // at 1,060; otherwise scanning continues into the next block.
                                    if (br.BaseStream.Position >= (i + 1) * maxFileSize)
                                    {
                                        break;
                                    }
                                }
                            }

                            var actEndPosition = br.BaseStream.Position;
                            // The bytes between the previous cut and this one are read back in one
                            // piece. The position is then restored so that the next chunk resumes
                            // at the cut.
                            var dataBytes = new byte[br.BaseStream.Position - dbStartPosition];

                            br.BaseStream.Position = dbStartPosition;
                            br.BaseStream.Read(dataBytes, 0, dataBytes.Length);

                            br.BaseStream.Position = actEndPosition;
                            dbStartPosition = actEndPosition;

                            //Write rest of the bytes
                            bw.Write(dataBytes, 0, dataBytes.Length);

                            //Add File Name
                            splittedStg.Add(bw.Name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                quality = GetHigherQuality(quality, MassStorageQuality.MassStorageDamaged);
                Logger.Error(ex, "RecorderStorageInterprter.SplitMassStorage General Key. ");
            }
            return splittedStg;
        }

        /// <summary>
        /// Lists the ranges of consecutive MicroConfiguration blocks that share one configuration
        /// id. Id comes from the block, Id2 from the most recent record header or body block, and
        /// Start and Stop are byte offsets. Unknown blocks are skipped by scanning to the next
        /// MicroConfiguration tag, which also extends the current range. Scanning ends at the end
        /// of the stream or when no further tag is found, and errors mark quality damaged and
        /// return the ranges found so far.
        /// </summary>
        public virtual List<MassStorageConfigurationInfo> ExtractConfigInfo(String fileName, ref MassStorageQuality quality)
        {
            var configInfo = new List<MassStorageConfigurationInfo>();
            try
            {
                if (String.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    quality = GetHigherQuality(quality, MassStorageQuality.MassStorageNotFound);
                    Logger.Info("Can't open the file to ExtractConfigInfo. File: " + fileName);
                    return configInfo;
                }

                ushort confDbId = 0;
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read), System.Text.Encoding.Default))
                {
                    // Starting value meaning no configuration id has been seen yet, so the first
                    // MicroConfiguration block opens a range.
                    var lastConfigId = (ushort)65535;
                    while (br.BaseStream.Position < br.BaseStream.Length)
                    {
                        var dbEntryPos = br.BaseStream.Position;
                        var magicHead = br.ReadUInt16();
                        if (magicHead == (ushort)RecorderDataBlockBase.MagicKeys.DataBlockRecordHeader ||
                            magicHead == (ushort)RecorderDataBlockBase.MagicKeys.DataBlockRecordBody)
                        {
                            // For header and body blocks, the second field is kept as the id for
                            // later ranges and the third is the block size, used to jump from the
                            // block start to the next block.
                            confDbId = br.ReadUInt16();
                            var dbSize = br.ReadUInt16();
                            br.BaseStream.Position = dbEntryPos + dbSize;
                        }
                        else
                        {
                            // Three more 16-bit fields follow the tag: one skipped, the block
                            // length and the configuration id. They are read before the tag is
                            // checked, so an unknown block has already been advanced 8 bytes when
                            // the scan starts.
                            br.ReadUInt16();
                            var dbLength = br.ReadUInt16();
                            var dbConfigId = br.ReadUInt16();

                            if (magicHead != (ushort)RecorderDataBlockBase.MagicKeys.MicroConfiguration)
                            {
                                // Example: an unknown block at 700 starts the scan at 708. If a
                                // MicroConfiguration tag is found at 760, the last range's Stop
                                // becomes 760 and the loop reads that block next.
                                if (GoToNextDataBlock(br, br.BaseStream.Position))
                                {
                                    if (configInfo.Count > 0)
                                    {
                                        configInfo[configInfo.Count - 1].Stop = br.BaseStream.Position;
                                    }
                                    continue;
                                }
                                break;
                            }

                            // Ids are compared only with the previous MicroConfiguration block, so
                            // an id that reappears after a different id starts a new range.
                            if (lastConfigId != dbConfigId)
                            {
                                configInfo.Add(new MassStorageConfigurationInfo
                                {
                                    Id = dbConfigId,
                                    Id2 = confDbId,
                                    Start = dbEntryPos,
                                    Stop = dbEntryPos
                                });
                                lastConfigId = dbConfigId;
                            }

                            // Stop is advanced by the block length and the reader jumps there, so
                            // the next block is read at the new Stop. Example: a block at 500 with
                            // length 40 and id 3 gives Start 500 and Stop 540; a following id-3
                            // block at 540 with length 40 moves Stop to 580.
                            br.BaseStream.Position = configInfo[configInfo.Count - 1].Stop = configInfo[configInfo.Count - 1].Stop + dbLength;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                quality = GetHigherQuality(quality, MassStorageQuality.MassStorageDamaged);
                Logger.Error(ex, "RecorderStorageInterprter.ExtractConfigInfo General Key. ");
            }
            return configInfo;
        }

        #region: Private methods

        /// <summary>
        /// Decides whether ParseRecordData may go on after a failed block. First the subclass gets
        /// a chance to read the damaged block in place; then the reader is moved to the next
        /// MicroConfiguration tag after the block start. With the base TryParseDamagedDataBlock,
        /// which always reports damage, only the forward scan is used.
        /// </summary>
        private bool CanContinueReading(EndianBinaryReader br, long dataBlockEntry)
        {
            if (TryParseDamagedDataBlock(br, dataBlockEntry) == MassStorageQuality.Ok)
            {
                Logger.Info("Can read damaged data block. No data are lost!");
                return true;
            }

            // try to find next valid position
            if (!GoToNextDataBlock(br, dataBlockEntry))
            {
                // Reached when no later MicroConfiguration tag exists, so the rest of the file is
                // abandoned; the cast requires the reader to wrap a FileStream.
                Logger.Error("Can't continue reading the file: " + ((FileStream)br.BaseStream).Name + " because there is an invalid data block. DB entry: " + dataBlockEntry);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the reader to the next MicroConfiguration tag at or after entryPos and leaves the
        /// position on the tag itself. A tag counts only when a fixed byte pair directly precedes
        /// it. Returns false when fewer than two bytes remain or no match exists, with the position
        /// left near the end.
        /// </summary>
        private bool GoToNextDataBlock(EndianBinaryReader br, long entryPos)
        {
            // get the next valid position that contains a valid data block
            //Set the position
            br.BaseStream.Position = entryPos;

            // With fewer than two bytes left from entryPos, there is no room for the byte pair.
            if (br.BaseStream.Position >= br.BaseStream.Length - 1)
            {
                return false;
            }

            // this solution will find the next position until the configuration block occurs!
            byte firstByte = br.ReadByte();
            // The loop keeps at least two bytes after the pair, so the following ReadUInt16 can't
            // run past the end.
            while (br.BaseStream.Position < br.BaseStream.Length - 3)
            {
                byte secondByte = br.ReadByte();
                if (firstByte == 0xFE && secondByte == 0x09)
                {
                    var magicHead = br.ReadUInt16();
                    if (magicHead == (ushort)RecorderDataBlockBase.MagicKeys.MicroConfiguration)
                    {
                        // Only the two tag bytes are rewound; the byte pair in front of them stays
                        // behind the new position.
                        br.BaseStream.Position -= 2;
                        return true;
                    }
                }
                // When a pair matches but the next two bytes aren't the tag, those two bytes have
                // already been consumed, so scanning resumes after them without re-examining them.
                firstByte = secondByte;
            }

            return false;
        }

        /// <summary>
        /// Same forward scan, started at offset 0.
        /// </summary>
        private bool GoToFirstDataBlock(EndianBinaryReader br)
        {
            return GoToNextDataBlock(br, 0);
        }

        /// <summary>
        /// Jumps straight to the offset held in the third header field instead of scanning. It
        /// returns true whatever that field holds, so its result never reports a missing block.
        /// </summary>
        private bool GoFastToFirstDataBlock(EndianBinaryReader br)
        {
            br.BaseStream.Position = 0;
            br.ReadUInt16(); // dbConfigurationHeader (uint16)
            br.ReadUInt16(); // dbSize (uint16)
            var dbConfigurationId = br.ReadUInt16(); // CurrentID (uint16)
            br.BaseStream.Position = dbConfigurationId;
            return true;
        }

        /// <summary>
        /// Reads the timestamp of the block that ends the stream, using the length field found 4
        /// bytes before the end. Returns null for a null reader or configuration and for any
        /// exception, including a seek before the start of the stream.
        /// </summary>
        private DateTime? ReadEndTime(EndianBinaryReader br, RecorderBasicConfiguration basicSettings, ushort configurationId)
        {
            try
            {
                if (br == null || basicSettings == null)
                {
                    return null;
                }

                // TimeLength 0 selects 4-byte counts of seconds from one era; any other value
                // selects 8-byte counts from the other era.
                var timeLength = basicSettings.TimeLength == 0 ? 4 : 8;
                var era = basicSettings.TimeLength == 0 ? new DateTime(1984, 1, 1) : new DateTime(1899, 12, 30);

                //Search the last datablock
                br.BaseStream.Seek(-4, SeekOrigin.End);
                ushort dbLength = br.ReadUInt16();

                //Subtract length and tags
                dbLength -= 2;//StartTag (2 bytes)
                dbLength -= 2;//Counter (2 bytes)
                dbLength -= 2;//Timestamp length (2 bytes)

                // Example: if the length field counts the whole block, a last block of 40 bytes
                // gives 40 - 6 = 34, so the seek lands at Length - 34, six bytes into the block. A
                // stored length below 6 wraps around in ushort arithmetic, and the failed seek
                // ends in the catch.
                br.BaseStream.Seek(-dbLength, SeekOrigin.End);

                //MagicKey.DataBlockRecordBody
                br.ReadUInt16();

                if (timeLength != 4)
                {
                    // The field skipped here is read and discarded; the next field of the same
                    // width is taken as the seconds count.
                    br.ReadUInt64(); //MSeconds
                }
                else
                {
                    br.ReadUInt32(); //MSeconds
                }

                var timeStamp = timeLength == 4 ? br.ReadUInt32() : br.ReadUInt64(); //timeStamp
                var result = era.AddSeconds(timeStamp);

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter.ReadEndTime Can't Return The EndTime..");
            }

            return null;
        }

        /// <summary>
        /// Returns the later of two candidates. One is the latest timestamp among trailing blocks
        /// without group flags, found by GetNonGroupValueTimeStamp for EcographT configurations.
        /// The other is the timestamp of the block that ends at the reader's position after that
        /// search. Returns null for a null reader or configuration and on any exception.
        /// </summary>
        private DateTime? ReadEndTime2(EndianBinaryReader br, RecorderBasicConfiguration basicSettings, ushort configurationId)
        {
            try
            {
                if (br == null || basicSettings == null)
                {
                    return null;
                }

                var nonGroupEndTime = GetNonGroupValueTimeStamp(br, basicSettings);

                if (!nonGroupEndTime.HasValue)
                {
                    // When no non-group time exists, the block to read is the one ending the
                    // stream. Otherwise GetNonGroupValueTimeStamp has already left the position at
                    // the end of the block to read: either the stream end or the end of the last
                    // block carrying group flags.
                    br.BaseStream.Seek(0, SeekOrigin.End);
                }

                var timeLength = basicSettings.TimeLength == 0 ? 4 : 8;

                var era = basicSettings.TimeLength == 0 ? new DateTime(1984, 1, 1) : new DateTime(1899, 12, 30);

                //Search the last datablock
                br.BaseStream.Seek(-4, SeekOrigin.Current);
                ushort dbLength = br.ReadUInt16();

                //Subtract length and tags
                dbLength -= 2;//StartTag (2 bytes)
                dbLength -= 2;//Counter (2 bytes)
                dbLength -= 2;//Timestamp length (2 bytes)
                dbLength -= 2;//start tag at the end

                // Example: at block end P with a stored length of 40, reading the length leaves
                // the position at P - 2, and 40 - 8 = 32 moves it back to P - 34. That is six
                // bytes into the 40-byte block, the same offset ReadEndTime uses.
                br.BaseStream.Seek(-dbLength, SeekOrigin.Current);

                //MagicKey.DataBlockRecordBody
                br.ReadUInt16();

                if (timeLength != 4)
                {
                    br.ReadUInt64(); //MSeconds
                }
                else
                {
                    br.ReadUInt32(); //MSeconds
                }

                var timeStamp = timeLength == 4 ? br.ReadUInt32() : br.ReadUInt64(); //timeStamp

                var timeWithoutNonGroupTime = era.AddSeconds(timeStamp);
                // Example: a non-group time 100 s after the era and a block time 95 s after it
                // return the non-group time. A null non-group time always returns the block time.
                return !nonGroupEndTime.HasValue || timeWithoutNonGroupTime.CompareTo(nonGroupEndTime) > 0 ? timeWithoutNonGroupTime : nonGroupEndTime;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter.ReadEndTime Can't Return The EndTime..");
            }

            return null;
        }

        /// <summary>
        /// Only for EcographT configurations. Walks blocks backwards from the end of the stream,
        /// using the length field stored 4 bytes before each block end, and tracks the latest
        /// timestamp among blocks whose group flags are all zero. It stops at the first block with
        /// a group flag set and leaves the position at that block's end. At the record header it
        /// returns the tracked time, which is DateTime.MinValue if no ungrouped block was seen.
        /// Returns null when the last block is grouped, when fewer than 4 bytes remain, or on any
        /// exception.
        /// </summary>
        private DateTime? GetNonGroupValueTimeStamp(EndianBinaryReader br, RecorderBasicConfiguration basicSettings)
        {
            if (!(basicSettings is EcographTConfiguration))
            {
                return null;
            }

            try
            {
                var timeLength = basicSettings.TimeLength == 0 ? 4 : 8; //counter
                var era = basicSettings.TimeLength == 0 ? new DateTime(1984, 1, 1) : new DateTime(1899, 12, 30);

                var groupLength = GetGroupFlagLen(basicSettings);

                br.BaseStream.Seek(0, SeekOrigin.End);
                var endTime = DateTime.MinValue;
                while (true)
                {
                    if (br.BaseStream.Position < 4)
                    {
                        return null;
                    }
                    br.BaseStream.Seek(-4, SeekOrigin.Current); //dbLength
                    var dbLength = br.ReadUInt16();

                    //Calculate positions
                    var afterLengthTagPos = br.BaseStream.Position + 2;
                    // The length is subtracted from the block end, so posAfterNextDb is the start
                    // of the current block, which is also the end of the block before it. Example:
                    // a block ending at 900 with length 40 gives afterLengthTagPos 900 and
                    // posAfterNextDb 860.
                    var posAfterNextDb = afterLengthTagPos + (-dbLength);
                    var oldPos = br.BaseStream.Position;
                    br.BaseStream.Position = posAfterNextDb;

                    //magic key
                    var magicKey = br.ReadUInt16();
                    // Reaching the record header means no grouped block follows it, so the
                    // position goes to the stream end and ReadEndTime2 reads the last block.
                    if (magicKey == (ushort)RecorderDataBlockBase.MagicKeys.DataBlockRecordHeader)
                    {
                        br.BaseStream.Seek(0, SeekOrigin.End);
                        return endTime;
                    }

                    br.BaseStream.Position = oldPos;

                    dbLength -= 2;//StartTag (2 bytes) at the end tag

                    dbLength -= 2;//StartTag (2 bytes)
                    dbLength -= 2;//Counter (2 bytes)
                    dbLength -= 2;//Timestamp length (2 bytes)

                    // From oldPos, two bytes before the block end, this lands 8 bytes into the
                    // block. With the length-40 example, 898 + 2 - 32 = 868. That is where
                    // ReadEndTime2 arrives after discarding its two-byte field.
                    br.BaseStream.Seek(2 + -dbLength, SeekOrigin.Current);

                    if (timeLength != 4)
                    {
                        br.ReadUInt64(); //MSeconds
                    }
                    else
                    {
                        br.ReadUInt32(); //MSeconds
                    }

                    var timeStamp = timeLength == 4 ? br.ReadUInt32() : br.ReadUInt64(); //timeStamp
                    // The group flag bytes follow the timestamp directly; their count comes from
                    // GetGroupFlagLen.
                    var groupByte = br.ReadBytes(groupLength);
                    if (IsDbFlagGrGreaterZero(groupByte))
                    {
                        // If the last block in the file is already grouped, no non-group time
                        // exists; null is returned with the position at the stream end.
                        if (endTime.CompareTo(DateTime.MinValue) == 0)
                        {
                            br.BaseStream.Seek(0, SeekOrigin.End);
                            return null;
                        }
                        // Leaves the reader at the end of this grouped block, so ReadEndTime2
                        // reads its timestamp next.
                        br.BaseStream.Position = afterLengthTagPos;
                        return endTime;
                    }

                    var nonGroupTime = era.AddSeconds(timeStamp);
                    // Example: walking back over ungrouped blocks with times 90 s and then 100 s
                    // after the era keeps 100 s.
                    if (endTime.CompareTo(nonGroupTime) < 0)
                    {
                        endTime = nonGroupTime;
                    }

                    // Moves to the previous block, whose end is this block's start.
                    br.BaseStream.Position = posAfterNextDb;
                }
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// True when any byte is non-zero; a null or empty array counts as no group set.
        /// </summary>
        private bool IsDbFlagGrGreaterZero(byte[] bytes)
        {
            if (bytes == null)
            {
                return false;
            }

            for (var i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One 4-byte word per started run of 32 channels: 0 channels give 0 bytes, 32 give 4, and
        /// 33 give 8.
        /// </summary>
        private int GetGroupFlagLen(RecorderBasicConfiguration basicSettings)
        {
            //magic to calc  the groupflaglen
            var groupFlagLength = 0;
            var maxChannelCount = basicSettings.MaxChannelCount;
            while (maxChannelCount > 0)
            {
                maxChannelCount -= 32;
                groupFlagLength += 4;
            }
            return groupFlagLength;
        }

        /// <summary>
        /// Reads the first timestamp from the block at the offset held in the third header field.
        /// That block must start with the MicroConfiguration tag. Three 16-bit fields are skipped,
        /// and the timestamp follows directly, with no discarded field in front of it as in the
        /// end-time readers. Returns null for a null reader or configuration, a wrong tag, or any
        /// exception.
        /// </summary>
        private DateTime? ReadBeginTime(EndianBinaryReader br, RecorderBasicConfiguration basicSettings, ushort configurationId)
        {
            try
            {
                if (br == null || basicSettings == null)
                {
                    return null;
                }

                //there is a problem in the storages from the recorders that a first data block is not written.
                if (!GoFastToFirstDataBlock(br))
                {
                    Logger.Error("RecorderStorageInterprter.ReadBeginTime Can't Find First DataBlock.");
                    return null;
                }

                //For reading the first record, it won't work with all versions, because they save a partial data block at the front that is the last datablock from any record, therefore you read only wrong time stamps.
                var firstTag = br.ReadUInt16();
                if (firstTag != (ushort)RecorderDataBlockBase.MagicKeys.MicroConfiguration)
                {
                    Logger.Error("RecorderStorageInterprter.ReadBeginTime Wront Start Tag.");
                    return null;
                }
                br.ReadUInt16();//Length
                br.ReadUInt16();//DataBlockType
                br.ReadUInt16();//counter
                var timeLength = basicSettings.TimeLength == 0 ? 4 : 8;
                var era = basicSettings.TimeLength == 0 ? new DateTime(1984, 1, 1) : new DateTime(1899, 12, 30);

                var timeStamp = timeLength == 4 ? br.ReadUInt32() : br.ReadUInt64(); //timeStamp

                return era.AddSeconds(timeStamp);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter.ReadBeginTime Can't Return The EndTime..");
            }
            return null;
        }

        #endregion

        #region: Protected methods

        /// <summary>
        /// Valid datetime values are in the range of
        /// MinDateTime == 01.01.1899 (included)
        /// DateTime.Max == 31.12.9999 (excluded)
        /// </summary>
        /// <param name="dt">time to validate</param>
        /// <returns>valid</returns>
        protected bool IsValidDateTime(DateTime dt)
        {
            // DateTime.MaxValue itself is rejected.
            return dt.CompareTo(MinDateTime) >= 0 && dt.CompareTo(DateTime.MaxValue) < 0;
        }

        /// <summary>
        /// A report passes only when both Begin and End lie in the range; a null report fails, as
        /// does a null message or value in the overloads below.
        /// </summary>
        protected bool IsValidDateTime(IDeviceReport report)
        {
            return report != null && report.Begin.CompareTo(MinDateTime) >= 0 && report.Begin.CompareTo(DateTime.MaxValue) < 0
                                  && report.End.CompareTo(MinDateTime) >= 0 && report.End.CompareTo(DateTime.MaxValue) < 0;
        }

        protected bool IsValidDateTime(IDeviceMessage message)
        {
            return message != null && message.TimeStamp.CompareTo(MinDateTime) >= 0 && message.TimeStamp.CompareTo(DateTime.MaxValue) < 0;
        }

        protected bool IsValidDateTime(IDeviceValue value)
        {
            return value != null && value.TimeStamp.CompareTo(MinDateTime) >= 0 && value.TimeStamp.CompareTo(DateTime.MaxValue) < 0;
        }

        /// <summary>
        /// Only the low three bits are used, and the values 0, 5 and 7 map to Ok. Example: 0x8A
        /// &amp; 0x07 = 2 gives UpperRange.
        /// </summary>
        protected RecorderDataBlockBase.ValueStateKeys GetStateKeyByFlag(byte flag)
        {
            switch (flag & 0x07)
            {
                case 0x01:
                    return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
                case 0x02:
                    return RecorderDataBlockBase.ValueStateKeys.UpperRange;
                case 0x03:
                    return RecorderDataBlockBase.ValueStateKeys.LowerRange;
                case 0x04:
                    return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                case 0x06:
                    return RecorderDataBlockBase.ValueStateKeys.FailureValue;
                default:
                    return RecorderDataBlockBase.ValueStateKeys.Ok;
            }
        }

        /// <summary>
        /// Bits 3 to 6 are compared as a whole, so 0x18 and every other non-zero combination except
        /// 0x08 and 0x10 give UpperLowerLimit. Example: 0x8A &amp; 0x78 = 0x08 gives LowerLimit.
        /// </summary>
        protected RecorderDataBlockBase.ValueLimitKeys GetLimitKeyByFlag(byte flag)
        {
            switch (flag & 0x78)
            {
                case 0x00:
                    return RecorderDataBlockBase.ValueLimitKeys.Ok;
                case 0x08:
                    return RecorderDataBlockBase.ValueLimitKeys.LowerLimit;
                case 0x10:
                    return RecorderDataBlockBase.ValueLimitKeys.UpperLimit;
                default:
                    return RecorderDataBlockBase.ValueLimitKeys.UpperLowerLimit;
            }
        }

        /// <summary>
        /// Only the top bit matters: set means OperationTime and clear means Integration. Example:
        /// 0x8A gives OperationTime.
        /// </summary>
        protected RecorderDataBlockBase.ValueModeKeys GetValueModeByFlag(byte flag)
        {
            return (flag & 0x80) != 0x80 ? RecorderDataBlockBase.ValueModeKeys.Integration : RecorderDataBlockBase.ValueModeKeys.OperationTime;
        }

        /// <summary>
        /// Tells whether a record interval overlaps a search interval, endpoints included. A
        /// searchBegin of DateTime.MinValue means no filter and always returns true, and an
        /// inverted search or record interval returns false. Example: a record from 10:00 to 11:00
        /// overlaps a search from 11:00 to 12:00, but not one from 11:01 to 12:00.
        /// </summary>
        protected bool ExitsRecordData(DateTime recordBegin, DateTime recordEnd, DateTime searchBegin, DateTime searchEnd)
        {
            if (!searchBegin.Equals(DateTime.MinValue))
            {
                if (searchBegin.CompareTo(searchEnd) <= 0 && recordEnd.CompareTo(recordBegin) >= 0)
                {
                    // Given searchBegin is not after searchEnd, this passes when the search
                    // doesn't start after the record ends.
                    if (searchEnd.CompareTo(recordEnd) <= 0 || !searchBegin.CompareTo(recordEnd).Equals(1))
                    {
                        // This passes when the search doesn't end before the record begins.
                        return searchBegin.CompareTo(recordBegin) >= 0 || !searchEnd.CompareTo(recordBegin).Equals(-1);
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes any IComparable&lt;DateTime&gt;. A time must be strictly after both eras and must
        /// differ from DateTime.MinValue and DateTime.MaxValue.
        /// </summary>
        protected bool IsRecordTimeValid(IComparable<DateTime> time)
        {
            return time.CompareTo(new DateTime(1984, 1, 1)) > 0 && time.CompareTo(new DateTime(1899, 12, 30)) > 0 && time.CompareTo(DateTime.MinValue) != 0 &&
                   time.CompareTo(DateTime.MaxValue) != 0;
        }

        /// <summary>
        /// Reads the record's group bit masks, one 4-byte word per started run of 32 channels, and
        /// returns the 1-based numbers of the set bits. Bytes of a word are taken from last to
        /// first and bits from lowest to highest, so the last byte holds groups 1 to 8. Example: a
        /// word 00 00 01 05 yields 1 and 3 from 0x05 and 9 from 0x01. groupFlagLen reports the
        /// bytes consumed; a config of another type throws ArgumentException.
        /// </summary>
        protected List<ushort> GetRecordGroups(EndianBinaryReader br, IDeviceConfiguration config, out ushort groupFlagLen)
        {
            if (!(config is RecorderBasicConfiguration))
            {
                throw Logger.Fatal(new ArgumentException("GetRecordGroups config is not from type RecorderBasicConfiguration"));
            }
            groupFlagLen = 0;
            int channelCount = ((RecorderBasicConfiguration)config).MaxChannelCount;

            while (channelCount > 0)
            {
                channelCount -= 32;
                groupFlagLen += 4; // a group can have up to 32 bits
            }

            var recordGroups = new List<ushort>();
            // grpNum restarts for every word, so bits in the second and later words are numbered 1
            // to 32 again.
            for (var idx1 = 0; idx1 < groupFlagLen / 4; idx1++)
            {
                var grpNum = -1;
                var dbGroupsArr = br.ReadBytes(4);
                for (var idx2 = dbGroupsArr.Length - 1; idx2 >= 0; idx2--)
                {
                    grpNum++;
                    var dbGroups = dbGroupsArr[idx2];
                    if (dbGroups == 0)
                    {
                        continue;
                    }

                    for (var idx3 = 1; idx3 < 9; idx3++)
                    {
                        if ((dbGroups & 0x01) == 0x01)
                        {
                            recordGroups.Add((ushort)(idx3 + grpNum * 8));
                        }
                        dbGroups = (byte)(dbGroups >> 1);
                    }
                }
            }
            return recordGroups;
        }

        /// <summary>
        /// Decodes a timestamp at the current position. timeLen 0 reads a 4-byte seconds count from
        /// one era; any other value reads an 8-byte count from the other. Example: timeLen 0 and a
        /// stored 3,600 give one hour after the 4-byte era. Read failures and out-of-range results
        /// from AddSeconds both become DeviceClientException.
        /// </summary>
        protected DateTime GetRecordTime(EndianBinaryReader br, byte timeLen)
        {
            try
            {
                var timeLength = timeLen == 0 ? 4 : 8;
                var era = timeLen == 0 ? new DateTime(1984, 1, 1) : new DateTime(1899, 12, 30);
                return era.AddSeconds(timeLength == 4 ? br.ReadUInt32() : br.ReadUInt64());
            }
            catch (Exception ex)
            {
                throw new DeviceClientException(DeviceAccessCodes.UndefinedException, DeviceAccessCatgories.RecorderCommunication, ex.Message);
            }
        }

        /// <summary>
        /// Requires a RecorderBasicConfiguration and uses its TimeLength to pick the width and the
        /// era.
        /// </summary>
        protected DateTime GetRecordTime(EndianBinaryReader br, IDeviceConfiguration config)
        {
            if (!(config is RecorderBasicConfiguration))
            {
                throw Logger.Fatal(new ArgumentException("GetRecordTime config is not from type RecorderBasicConfiguration"));
            }
            // Time from Startup+Operation
            return GetRecordTime(br, ((RecorderBasicConfiguration)config).TimeLength);
        }

        /// <summary>
        /// Decodes a variable-length span and adds the bytes used to byteCount. A first byte below
        /// 128 is the value itself. A first byte from 128 to 191 gives its low 6 bits as the high
        /// byte of a two-byte value. A higher first byte is followed by four big-endian bytes that
        /// form the value. Example: 0x81 0x2C gives 1 * 256 + 44 = 300 and adds 2 to byteCount.
        /// </summary>
        protected long GetRecordTimeSpan(EndianBinaryReader br, ref byte byteCount)
        {
            var timeSpan = br.ReadByte();
            byteCount++;

            // 1 Byte   0 XXXXXXX Max. 127, Genauigkeit 1s
            if (timeSpan < 128)
            {
                return timeSpan & 127;
            }

            // 2 Byte   10XXXXXXXXXXXXXX, Max. 16383, Genauigkeit 1s
            if (timeSpan < 192)
            {
                byteCount++;
                return (timeSpan & 63) * 256 + br.ReadByte();
            }

            // 5 Byte Timespan
            byteCount += 4;
            var ts = br.ReadBytes(4);
            return ts[0] << 24 | ts[1] << 16 | ts[2] << 8 | ts[3];
        }

        /// <summary>
        /// Consumes three 16-bit fields from the current position and is true when the third is the
        /// Eof tag; the position moves 6 bytes either way.
        /// </summary>
        protected bool IsConfigurationEndPosition(EndianBinaryReader br)
        {
            br.ReadUInt16(); // ConfigurationStart
            br.ReadUInt16(); // Size
            var magicHead = br.ReadUInt16();
            return magicHead == (ushort)RecorderDataBlockBase.MagicKeys.Eof;
        }

        /// <summary>
        /// With byteSize 0 or 1, the length is one byte, or the two bytes after it when that byte
        /// is 0, and byteSize is set to 1 or 3 to match. Example: 00 01 2C gives 300 with byteSize
        /// 3. Any larger byteSize reads a two-byte length, skips a third byte and leaves byteSize
        /// unchanged.
        /// </summary>
        protected ushort GetRecordDataLength(EndianBinaryReader br, ref byte byteSize)
        {
            if (byteSize <= 1)
            {
                byteSize = 1;
                var length1 = br.ReadByte();
                if (length1 > 0)
                {
                    return length1;
                }
                byteSize += 2;
                int length2 = ((br.ReadByte() & 0xFF) * 256) + br.ReadByte();
                return (ushort)length2;
            }
            var length = ((br.ReadByte() & 0xFF) * 256) + br.ReadByte();
            br.ReadByte();
            return (ushort)length;
        }

        /// <summary>
        /// Hook used by ParseRecordTimSpan. The base throws NotImplementedException, which that
        /// caller rethrows wrapped in DeviceClientException.
        /// </summary>
        protected virtual RecorderBasicConfiguration GetBasicConfiguration(EndianBinaryReader br, ushort configId, bool readHeader)
        {
            throw new NotImplementedException("RecorderStorageInterpreter.GetBasicConfiguration not implemented!");
        }

        /// <summary>
        /// Hook called once per block by ParseRecordData. It must advance the reader for the loop
        /// to end; the base throws.
        /// </summary>
        protected virtual MassStorageQuality ParseRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
        {
            throw new NotImplementedException("RecorderStorageInterpreter.ParseRecordDataBlock not implemented!");
        }

        /// <summary>
        /// The base reports every damaged block as unrecoverable, so CanContinueReading falls back
        /// to scanning for the next MicroConfiguration tag.
        /// </summary>
        protected virtual MassStorageQuality TryParseDamagedDataBlock(EndianBinaryReader br, long start)
        {
            return MassStorageQuality.MassStorageDamaged;
        }

        /// <summary>
        /// Hook used by the public ParseConfiguration and by ParseRecordData. The base throws, and
        /// both callers convert that into DeviceClientException.
        /// </summary>
        protected virtual MassStorageQuality ParseConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
        {
            throw new NotImplementedException("RecorderStorageInterpreter.ParseConfiguration not implemented!");
        }

        protected virtual String GetProgramName()
        {
            throw new NotImplementedException("RecorderStorageInterpreter.GetProgramName not implemented!");
        }

        /// <summary>
        /// The base rejects every configuration, so CanParse answers MassStorageNotKnown unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual bool IsConfigurationKnown(EndianBinaryReader br)
        {
            return false;
        }

        /// <summary>
        /// Checks a data block's checksum and restores the position afterwards. The current
        /// position must lie inside the block, at or after its start. The bytes from there up to 8
        /// bytes before the block end are compared against the 16-bit value stored 6 bytes before
        /// the end.
        /// </summary>
        protected bool IsRecordDataChecksumValid(EndianBinaryReader br, RecorderDataBlockBase dataBlockBase)
        {
            var prevPos = br.BaseStream.Position;
            try
            {
                // movePos 1 IST CCITT, 2 BCC, 3 Compliment
                // Move to end of Record (-8 bitte 6-bit Compliment, 2-Byte BCC, 2-Byte Datenlänge, 2-Byte Endetag
                var movePos = dataBlockBase.Length - Math.Abs(br.BaseStream.Position - dataBlockBase.StartPosition) - 8;
                // Example: for a block starting at 100 with length 50, read from 106, movePos is
                // 50 - 6 - 8 = 36. The checksum covers bytes 106 to 141, and the stored value is
                // read from 144.
                br.BaseStream.Position = dataBlockBase.StartPosition + dataBlockBase.Length - 6;
                var bcc = br.ReadUInt16();
                // IsCheckSumValid reads from the current position and uses its start and stop only
                // for the byte count, so the position must be back at prevPos before the call.
                br.BaseStream.Position = prevPos;
                return IsCheckSumValid(br, prevPos, prevPos + movePos, bcc);
            }
            finally
            {
                br.BaseStream.Position = prevPos;
            }
        }

        /// <summary>
        /// Checks the header block that ends at the current position and restores the position in
        /// all cases. The blockLength bytes before the current position are hashed and compared
        /// with the 16-bit value stored 8 bytes before the stream end.
        /// </summary>
        protected bool IsRecordDataHeaderChecksumValid(EndianBinaryReader br, ushort blockLength)
        {
            var prevPos = br.BaseStream.Position;
            try
            {
                br.BaseStream.Seek(-8, SeekOrigin.End);
                var bcc = br.ReadUInt16();
                br.BaseStream.Position = prevPos - blockLength;
                // Start 0 and stop blockLength only give the count; hashing begins at prevPos -
                // blockLength, set above.
                return IsCheckSumValid(br, 0, blockLength, bcc);
            }
            finally
            {
                br.BaseStream.Seek(prevPos, SeekOrigin.Begin);
            }
        }

        protected bool IsConfigurationChecksumValid(EndianBinaryReader br)
        {
            return true;
        }

        /// <summary>
        /// Throws ArgumentException for a null reader, a negative or reversed range, or a range
        /// longer than Int32.MaxValue. Otherwise it hashes stopPos - startPos bytes from the
        /// current position with the shared CRC16 helper, compares the result with bcc and restores
        /// the position afterwards.
        /// </summary>
        protected bool IsCheckSumValid(EndianBinaryReader br, long startPos, long stopPos, ushort bcc)
        {
            if (br == null)
            {
                throw Logger.Error(new ArgumentException("IsCheckSumValid br is null!"));
            }
            if (stopPos < startPos || startPos < 0 || stopPos < 0 || (stopPos - startPos) > Int32.MaxValue)
            {
                throw Logger.Error(new ArgumentException("IsCheckSumValid Start and Stop position is invalid!"));
            }

            var prevPos = br.BaseStream.Position;
            try
            {
                var data = br.ReadBytes((int)(stopPos - startPos));
                var computedCheckSum = crc16Helper.ComputeChecksum(data);
                return computedCheckSum == bcc;
            }
            finally
            {
                // reset the reader position to the previous position
                br.BaseStream.Seek(prevPos, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Reads length chars, cuts at the first pair of NUL chars and removes any single NULs
        /// left. Example: "A\0B\0\0\0x" gives "AB". Without a NUL pair, every NUL is removed from
        /// the whole value.
        /// </summary>
        protected string ReadWideString(EndianBinaryReader br, int length)
        {
            var value = new string(br.ReadChars(length));
            return value.IndexOf("\0\0") < 0 ? value.Replace("\0", "") : value.Substring(0, value.IndexOf("\0\0")).Replace("\0", "");
        }

        /// <summary>
        /// Reads length chars and cuts at the first NUL; a value starting with NUL becomes empty.
        /// All length chars are consumed either way. Example: "ABC\0xy" gives "ABC".
        /// </summary>
        protected string ReadString(EndianBinaryReader br, int length)
        {
            var value = new string(br.ReadChars(length));
            if (value.StartsWith("\0", StringComparison.Ordinal))
            {
                return string.Empty;
            }
            // if no empty string char is found
            return value.IndexOf("\0") < 0 ? value : value.Substring(0, value.IndexOf("\0"));
        }

        /// <summary>
        /// Replaces an infinite or NaN Counter or TotalCounter with 0 and logs the reader's file
        /// and position for each; a null report is ignored.
        /// </summary>
        protected void ResetInvalidDigitalReportValues(RecorderDigitalReport report, EndianBinaryReader br)
        {
            if (report == null)
            {
                return;
            }

            if (Double.IsInfinity(report.Counter) || Double.IsNaN(report.Counter))
            {
                report.Counter = 0;
                Logger.Error("Recorder digital report value invalid. Counter. " + GetFileNameAndLineNumber(br));
            }
            if (Double.IsInfinity(report.TotalCounter) || Double.IsNaN(report.TotalCounter))
            {
                report.TotalCounter = 0;
                Logger.Error("Recorder digital report value invalid. TotalCounter. " + GetFileNameAndLineNumber(br));
            }
        }

        /// <summary>
        /// Reports the byte position rather than a line. It requires the reader to wrap a
        /// FileStream for the cast and returns an empty string for a null reader.
        /// </summary>
        protected string GetFileNameAndLineNumber(EndianBinaryReader br)
        {
            return br == null ? string.Empty : string.Format("File Name: {0}, Position: {1}", ((FileStream)br.BaseStream).Name, br.BaseStream.Position);
        }

        /// <summary>
        /// Same replacement for analog reports. A bad Average, Min or Max also marks ValueState as
        /// InvalidValue, while bad counters are only zeroed.
        /// </summary>
        protected void ResetInvalidAnalogReportValues(RecorderAnalogReport report, EndianBinaryReader br)
        {
            if (report == null)
            {
                return;
            }

            if (Single.IsInfinity(report.Average) || Single.IsNaN(report.Average))
            {
                report.Average = 0;
                report.ValueState = RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                Logger.Error("Recorder analog report value invalid. Average. " + GetFileNameAndLineNumber(br));
            }
            if (Single.IsInfinity(report.Min) || Single.IsNaN(report.Min))
            {
                report.Min = 0;
                report.ValueState = RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                Logger.Error("Recorder analog report value invalid. Min. " + GetFileNameAndLineNumber(br));
            }
            if (Single.IsInfinity(report.Max) || Single.IsNaN(report.Max))
            {
                report.Max = 0;
                report.ValueState = RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                Logger.Error("Recorder analog report value invalid. Max. " + GetFileNameAndLineNumber(br));
            }
            if (Double.IsInfinity(report.Counter) || Double.IsNaN(report.Counter))
            {
                report.Counter = 0;
                Logger.Error("Recorder analog report value invalid. Counter. " + GetFileNameAndLineNumber(br));
            }
            if (Double.IsInfinity(report.TotalCounter) || Double.IsNaN(report.TotalCounter))
            {
                report.TotalCounter = 0;
                Logger.Error("Recorder analog report value invalid. TotalCounter. " + GetFileNameAndLineNumber(br));
            }
        }

        /// <summary>
        /// Zeroes a non-finite MinValue, MaxValue or Value without touching any state field; a null
        /// value is ignored.
        /// </summary>
        protected void ResetInvalidAnalogValues(RecorderAnalogValue value, EndianBinaryReader br)
        {
            if (value == null)
            {
                return;
            }

            if (Single.IsInfinity(value.MinValue) || Single.IsNaN(value.MinValue))
            {
                value.MinValue = 0;
                Logger.Error("Recorder analog channel value invalid. MinValue. " + GetFileNameAndLineNumber(br));
            }
            if (Single.IsInfinity(value.MaxValue) || Single.IsNaN(value.MaxValue))
            {
                value.MaxValue = 0;
                Logger.Error("Recorder analog channel value invalid. MaxValue. " + GetFileNameAndLineNumber(br));
            }
            if (Single.IsInfinity(value.Value) || Single.IsNaN(value.Value))
            {
                value.Value = 0;
                Logger.Error("Recorder analog channel value invalid. Value. " + GetFileNameAndLineNumber(br));
            }
        }

        #endregion

        #region Object members

        /// <summary>
        /// Shows the CRC16 helper's own text, the only state shown besides the fixed date bound.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Crc16Helper: {0}", crc16Helper);
        }

        #endregion

        #endregion //methods
    }
}

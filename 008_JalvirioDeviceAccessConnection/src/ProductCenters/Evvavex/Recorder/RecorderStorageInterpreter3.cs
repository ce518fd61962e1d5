using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared;
using Jalvirio.Shared.CRC;
using Jalvirio.Shared.File;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    /// <summary>
    /// Base interpreter for Evvavex recorders with protocol version 3.
    /// </summary>
    public abstract class RecorderStorageInterpreter3 : MassStorageInterpreterBase
    {
        #region Constant

        /// <summary>
        /// Min date time value.
        /// </summary>
        protected readonly DateTime MinDateTime = new DateTime(1800, 1, 1, 0, 0, 0);

        /// <summary>
        /// The configuration block header token.
        /// </summary>
        protected const byte ConfigToken = 0x20; // Position 2

        /// <summary>
        /// The supported stream protocol version for this interpreter.
        /// </summary>
        public const byte SupportedProtocolVersion = 0x06;

        #endregion

        /// <summary>
        /// Crc16 helper for checksum calculation.
        /// </summary>
        private readonly CRC16Helper crc16Helper;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderStorageInterpreter3"/> class.
        /// </summary>
        protected RecorderStorageInterpreter3()
        {
            this.crc16Helper = new CRC16Helper(CRC16Helper.InitialCrcValue.AllBits);
        }

        /// <summary>
        /// Check the given file if the file is readable by interpretor.
        /// </summary>
        /// <param name="file">Path to stored data file.</param>
        /// <returns>
        /// Returns true if the file path is path to valid and readable  record file, otherwise return false.
        /// </returns>
        public override MassStorageQuality CanParse(string file)
        {
            if (file == null || !File.Exists(file))
            {
                Logger.Info("Can't open the file to read stored record file header. File: " + file);
                return MassStorageQuality.MassStorageNotFound;
            }

            try
            {
                using (EndianBinaryReader br = new EndianBinaryReader(EndianBitConverter.Little, new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), Encoding.Default))
                {
                    {
                        br.ReadUInt16(); // skip version, we already know it.
                        byte controlChar = br.ReadByte();
                        if (controlChar != ConfigToken)
                        {
                            return MassStorageQuality.MassStorageNotKnown;
                        }

                        br.ReadUInt32(); // deviceSerialNumber
                        br.ReadUInt32(); // configuration id
                        br.ReadUInt32(); // file config number
                        br.ReadStDateTimeUtc();

                        return this.IsConfigurationKnown(br) ? MassStorageQuality.Ok : MassStorageQuality.MassStorageNotKnown;
                    }
                }
            }
            catch (DeviceClientException)
            {
            }
            catch (IOException ex)
            {
                Logger.Error("RecorderStorageInterpreter3.CanParse IOException Error. File: " + file + " Error: " + ex);
                return MassStorageQuality.MassStorageNotFound;
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderStorageInterpreter3.CanParse Exception Error. File: " + file + " Error: " + ex);
            }

            return MassStorageQuality.MassStorageNotKnown;
        }

        /// <summary>
        /// Read the recorder configuration from the timed record file.
        /// </summary>
        /// <param name="stream">
        /// The file stream referenced to the timed record file.
        /// </param>
        /// <param name="config">
        /// The device configuration. Is filled after the call.
        /// </param>
        /// <returns>
        /// Returns <c>DeviceRecordData.MassStorageQuality.Ok</c> if the device record file is valid and the <paramref name="config"/> is completely defined, or <c>DeviceRecordData.MassStorageQuality.MassStorageDamaged</c> if the device record file is invalid and the <paramref name="config"/> is undefined.
        /// </returns>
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
                using (EndianBinaryReader br = new EndianBinaryReader(EndianBitConverter.Little, stream, Encoding.Default))
                {
                    {
                        return this.ParseConfiguration(br, out config);
                    }
                }
            }
            catch (DeviceClientException)
            {
                throw;
            }
            catch (IOException ex)
            {
                throw Logger.Error(new DeviceClientException(DeviceAccessCodes.MassStorageDamaged, DeviceAccessCatgories.MassStorage, ex.Message));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter3.ParseConfiguration Exception. File: " + stream.Name);
                throw new DeviceClientException(DeviceAccessCodes.MassStorageDamaged, DeviceAccessCatgories.MassStorage, ex.Message);
            }
        }

        /// <summary>
        /// Read recorder data from the timed record file.
        /// </summary>
        /// <param name="stream">
        /// The timed record file to read.
        /// </param>
        /// <param name="startTime">
        /// The start time to read.
        /// </param>
        /// <param name="stopTime">
        /// The stop time to read.
        /// </param>
        /// <param name="recordData">
        /// The medium where the device record file should be stored in.
        /// </param>
        /// <returns>
        /// Returns <c>DeviceRecordData.MassStorageQuality.Ok</c> if the device record file was successfully parsed, or <c>DeviceRecordData.MassStorageQuality.MassStorageDamaged</c> if the device record file was damaged.
        /// </returns>
        public override MassStorageQuality ParseRecordData(FileStream stream, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData)
        {
            if (stream == null)
            {
                throw Logger.Fatal(new ArgumentException("RecorderStorageInterpreter3.ParseRecordData stream cannot be null!"));
            }

            try
            {
                if (this.ExistsMoreConfigurations(stream.Name))
                {
                    return this.ParseMultiConfigRecordDataFile(stream, startTime, stopTime, recordData);
                }

                return this.ParseSingleConfigRecordDataFile(stream, startTime, stopTime, recordData);
            }
            catch (DeviceClientException)
            {
                throw;
            }
            catch (IOException ex)
            {
                throw Logger.Error(new DeviceClientException(DeviceAccessCodes.MassStorageDamaged, DeviceAccessCatgories.MassStorage, ex.Message));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter3.ParseRecordData Exception. File: " + stream.Name);
                throw new DeviceClientException(DeviceAccessCodes.MassStorageDamaged, DeviceAccessCatgories.MassStorage, ex.Message);
            }
        }

        /// <summary>
        /// Read recorder data time span from the listed file.
        /// </summary>
        /// <param name="file">
        /// The device record file name to check.
        /// </param>
        /// <param name="beginTime">
        /// The begin time of recording.
        /// </param>
        /// <param name="endTime">
        /// The end time of recording.
        /// </param>
        /// <returns>
        /// Returns DeviceRecordData.MassStorageQuality.Ok if the device record file was successfully read, otherwise return DeviceRecordData.MassStorageQuality.MassStorageNotFound if the file is missing, DeviceRecordData.MassStorageQuality.MassStorageNotKnown if the file stream is invalid and DeviceRecordData.MassStorageQuality.MassStorageDamaged if the record file is damaged.
        /// </returns>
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

                using (EndianBinaryReader br = new EndianBinaryReader(EndianBitConverter.Little, new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), Encoding.Default))
                {
                    {
                        br.ReadUInt16(); // skip version, we already know it.
                        byte controlChar = br.ReadByte();
                        if (controlChar != ConfigToken)
                        {
                            return MassStorageQuality.MassStorageNotKnown;
                        }

                        br.ReadUInt32(); // deviceSerialNumber
                        uint configId = br.ReadUInt32(); // configuration id
                        br.ReadUInt32(); // file config number
                        br.ReadStDateTimeUtc();

                        RecorderBlockHeader.ConfigControlChars cfgCC = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
                        br.ReadUInt16();

                        if (cfgCC != RecorderBlockHeader.ConfigControlChars.Basic)
                        {
                            Logger.Error("Can't read record time span - block id is invalid. File: " + file);
                            return MassStorageQuality.MassStorageDamaged;
                        }

                        RecorderBasicConfiguration basicSettigns = this.GetBasicConfiguration(br, configId);
                        if (basicSettigns == null || basicSettigns.ProgramInfo == null)
                        {
                            Logger.Error("Can't read record time span - configuration is invalid. File: " + file);
                            return MassStorageQuality.MassStorageDamaged;
                        }

                        // record begin time
                        DateTime? record_begin_time = this.ReadBeginTime(br, basicSettigns, configId);
                        if (!record_begin_time.HasValue)
                        {
                            Logger.Error("Can't read record time span - begin time is invalid. File: " + file);
                            return MassStorageQuality.MassStorageDamaged;
                        }

                        beginTime = record_begin_time.Value;

                        // record end time
                        DateTime? record_end_time = this.ReadEndTime(br, beginTime.Value);
                        if (!record_end_time.HasValue)
                        {
                            Logger.Error("Can't read record time span - end time is invalid. File: " + file);
                            return MassStorageQuality.MassStorageDamaged;
                        }

                        endTime = record_end_time.Value;

                        return MassStorageQuality.Ok;
                    }
                }
            }
            catch (DeviceClientException)
            {
                return MassStorageQuality.MassStorageDamaged;
            }
            catch (IOException ex)
            {
                throw Logger.Error(new DeviceClientException(DeviceAccessCodes.MassStorageDamaged, DeviceAccessCatgories.MassStorage, ex.Message));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter3.ParseRecordTimSpan Exception. File: " + file);
                throw new DeviceClientException(DeviceAccessCodes.MassStorageDamaged, DeviceAccessCatgories.MassStorage, ex.Message);
            }
        }

        /// <summary>
        /// Gets the default record directories relative to the root directory.
        /// The root directory is in generally the device information directory.
        /// </summary>
        /// <value>The default record directories.</value>
        public override List<string> DefaultRecordDirectories
        {
            get
            {
                return new List<string> { "Rec_Data", "Rng_Data" };
            }
        }

        /// <summary>
        /// Gets the record file extensions used by the interpreter, the file extension is without the dot, for example: "Rrf" instead of ".Rrf"
        /// </summary>
        /// <value>The record file extensions with "*" prefix.</value>
        public override List<string> RecordFileExtensions
        {
            get
            {
                return new List<string> { "Dat" };
            }
        }

        /// <summary>
        /// Splits all record files of the given directory into one file per configuration.
        /// </summary>
        /// <param name="dirPath">
        /// The directory path.
        /// </param>
        /// <returns>
        /// The <see cref="Dictionary"/> string device client exception.
        /// </returns>
        public Dictionary<string, DeviceClientException> SplitMassStorage1(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                Logger.Warn("RecorderStorageInterpreter3.SplitMassStorage file path not found. {0}", dirPath);
                return new Dictionary<string, DeviceClientException>();
            }

            Dictionary<string, DeviceClientException> splittedFiles = new Dictionary<string, DeviceClientException>();
            List<String> files = new List<string>(Directory.GetFiles(dirPath));
            int fileNumber;

            foreach (var filePath in files)
            {
                fileNumber = 1;

                string extension = Path.GetExtension(filePath);
                string fileName = Path.GetFileNameWithoutExtension(filePath);

                string recordFormat = fileName + "_{0}" + extension;

                using (EndianBinaryReader br = new EndianBinaryReader(EndianBitConverter.Little, new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), Encoding.Default))
                {
                    {
                        List<long> configurationPositions = this.FindAllConfigurations(br);
                        if (configurationPositions.Count == 1)
                        {
                            splittedFiles.Add(filePath, null);
                        }
                        else
                        {
                            for (int cfgNumber = 0; cfgNumber < configurationPositions.Count; cfgNumber++)
                            {
                                long cfgPos = configurationPositions[cfgNumber];
                                long endPos = cfgNumber >= configurationPositions.Count - 1 ? br.BaseStream.Length : configurationPositions[cfgNumber + 1];
                                int byteCount = (int)(endPos - cfgPos);

                                string newFileName = Path.Combine(dirPath, string.Format(recordFormat, fileNumber++));

                                using (var writer = FileHelper.Create(newFileName, false))
                                {
                                    br.BaseStream.Position = cfgPos;

                                    writer.Write(br.ReadBytes(byteCount), 0, byteCount);
                                    writer.Flush();
                                    splittedFiles.Add(newFileName, null);
                                }
                            }
                        }
                    }
                }
            }

            return splittedFiles;
        }

        /// <summary>
        /// The split mass storage.
        /// </summary>
        /// <param name="filePath">
        /// The file path.
        /// </param>
        /// <param name="pathToSave">
        /// The directory to save the splitted files in.
        /// </param>
        /// <returns>
        /// The <see cref="Dictionary"/> string device client exception.
        /// </returns>
        public Dictionary<string, DeviceClientException> SplitMassStorage(string filePath, string pathToSave)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                Logger.Warn("RecorderStorageInterpreter3.SplitMassStorage file path not found.");
                return new Dictionary<string, DeviceClientException>();
            }

            int fileNumber = 1;

            string extension = Path.GetExtension(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);

            string recordFormat = fileName + "_{0}" + extension;
            string pathToSaveSplittedFiles = pathToSave;

            if (string.IsNullOrEmpty(pathToSaveSplittedFiles) || !Directory.Exists(pathToSaveSplittedFiles))
            {
                pathToSaveSplittedFiles = Path.GetDirectoryName(filePath);
                DirectoryInfo parent = Directory.GetParent(filePath);
                if (parent == null || !parent.Exists || string.IsNullOrEmpty(pathToSaveSplittedFiles))
                {
                    throw new NullReferenceException("RecorderStorageInterpreter3.SplitMassStorage Directory.GetParent(filePath) == null");
                }

                pathToSaveSplittedFiles = pathToSaveSplittedFiles.Remove(pathToSaveSplittedFiles.Length - parent.Name.Length);
            }

            Dictionary<string, DeviceClientException> splittedFiles = new Dictionary<string, DeviceClientException>();

            using (EndianBinaryReader br = new EndianBinaryReader(EndianBitConverter.Little, new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), Encoding.Default))
            {
                {
                    bool finished = true;
                    while (finished)
                    {
                        long cfgPos = br.BaseStream.Position;

                        long endPos = 0;

                        finished = this.GoToNextConfigStart(br, true);
                        if (!finished)
                        {
                            endPos = br.BaseStream.Length;
                        }
                        else
                        {
                            endPos = br.BaseStream.Position;
                        }

                        int byteCount = (int)(endPos - cfgPos);

                        string newFileName = Path.Combine(pathToSaveSplittedFiles, string.Format(recordFormat, fileNumber++));

                        using (var writer = FileHelper.Create(newFileName, false))
                        {
                            br.BaseStream.Position = cfgPos;

                            writer.Write(br.ReadBytes(byteCount), 0, byteCount);
                            writer.Flush();
                            splittedFiles.Add(newFileName, null);
                        }

                        br.BaseStream.Position = endPos;
                    }
                }
            }

            return splittedFiles;
        }

        public Dictionary<string, DeviceClientException> SplitMassStorage(string filePath)
        {
            return this.SplitMassStorage(filePath, null);
        }

        /// <summary>
        /// The get file number.
        /// </summary>
        /// <param name="filePath">
        /// The file path.
        /// </param>
        /// <returns>
        /// The <see cref="uint"/> file number.
        /// </returns>
        /// <exception cref="IOException">
        /// The <see cref="IOException"/> Cannot open file
        /// </exception>
        public uint GetFileNumber(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                Logger.Warn("RecorderStorageInterpreter3.GetFileNumber file path not found.");
                return 0;
            }

            using (EndianBinaryReader br = new EndianBinaryReader(EndianBitConverter.Little, new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), Encoding.Default))
            {
                {
                    return this.GetFileNumberFromConfiguration(br);
                }
            }
        }

        /// <summary>
        /// Read recorder data from the timed record file which contains more configurations.
        /// </summary>
        /// <param name="stream">
        /// The timed record file to read.
        /// </param>
        /// <param name="startTime">
        /// The start time to read.
        /// </param>
        /// <param name="stopTime">
        /// The stop time to read.
        /// </param>
        /// <param name="recordData">
        /// The medium where the device record file should be stored in.
        /// </param>
        /// <returns>
        /// Returns <c>DeviceRecordData.MassStorageQuality.Ok</c> if the device record file was successfully parsed, or <c>DeviceRecordData.MassStorageQuality.MassStorageDamaged</c> if the device record file was damaged.
        /// </returns>
        private MassStorageQuality ParseMultiConfigRecordDataFile(FileStream stream, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData)
        {
            string massStorageTemporaryFolder = string.Empty;

            try
            {
                if (stream == null)
                {
                    throw new ArgumentNullException("stream");
                }

                string massStorageFile = stream.Name;

                massStorageTemporaryFolder = MassStorageTempLocation.DeviceMassStorageTempPath;
                if (!Directory.Exists(massStorageTemporaryFolder))
                {
                    Directory.CreateDirectory(massStorageTemporaryFolder);
                }

                Dictionary<string, DeviceClientException> splittedFiles = this.SplitMassStorage(massStorageFile, massStorageTemporaryFolder);
                MassStorageQuality quality = MassStorageQuality.Ok;
                foreach (KeyValuePair<string, DeviceClientException> aSplittedFile in splittedFiles)
                {
                    try
                    {
                        MassStorageQuality result = this.ParseSingleConfigRecordDataFile(new FileStream(aSplittedFile.Key, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), startTime, stopTime, recordData);
                        if (result != MassStorageQuality.Ok)
                        {
                            quality = result;
                        }
                    }
                    catch (Exception ex)
                    {
                        quality = MassStorageQuality.MassStorageDamaged;
                        Logger.Error("RecorderStorageInterprter3.ParseMultiConfigRecordDataFile Exception. File: {0}, Message: {1}", stream.Name, ex.Message);
                    }
                }

                return quality;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter3.ParseMultiConfigRecordDataFile Exception. File: " + stream.Name);
                throw new DeviceClientException(DeviceAccessCodes.MassStorageDamaged, DeviceAccessCatgories.MassStorage, ex.Message);
            }
            finally
            {
                // Delete temp dir if it exists
                if (!string.IsNullOrEmpty(massStorageTemporaryFolder) && Directory.Exists(massStorageTemporaryFolder))
                {
                    Directory.Delete(massStorageTemporaryFolder, true);
                }
            }
        }

        /// <summary>
        /// Read recorder data from the timed record file which contains only one configuration.
        /// </summary>
        /// <param name="stream">
        /// The timed record file to read.
        /// </param>
        /// <param name="startTime">
        /// The start time to read.
        /// </param>
        /// <param name="stopTime">
        /// The stop time to read.
        /// </param>
        /// <param name="recordData">
        /// The medium where the device record file should be stored in.
        /// </param>
        /// <returns>
        /// Returns <c>DeviceRecordData.MassStorageQuality.Ok</c> if the device record file was successfully parsed, or <c>DeviceRecordData.MassStorageQuality.MassStorageDamaged</c> if the device record file was damaged.
        /// </returns>
        private MassStorageQuality ParseSingleConfigRecordDataFile(FileStream stream, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData)
        {
            try
            {
                using (EndianBinaryReader br = new EndianBinaryReader(EndianBitConverter.Little, stream, Encoding.Default))
                {
                    {
                        IDeviceConfiguration deviceConfiguration;
                        MassStorageQuality result = this.ParseConfiguration(br, out deviceConfiguration);
                        if (result != MassStorageQuality.Ok)
                        {
                            Logger.Error("Can't read record data configuration. File: " + stream.Name);
                            return MassStorageQuality.MassStorageDamaged;
                        }

                        MassStorageQuality readResult = MassStorageQuality.Ok;

                        while (br.BaseStream.Position < br.BaseStream.Length - 15)
                        {
                            long dbEntry = br.BaseStream.Position;
                            result = this.ParseRecordDataBlock(br, startTime, stopTime, recordData, deviceConfiguration);
                            switch (result)
                            {
                                case MassStorageQuality.Ok:
                                    break;
                                default:
                                    {
                                        // containes more errors
                                        Logger.Error("Error while reading data block. "
                                            + "Entry position: " + dbEntry
                                            + " File: " + stream.Name
                                            + " Key Identifier: " + result);
                                        if (!this.CanContinueReading(br, dbEntry))
                                        {
                                            return MassStorageQuality.MassStorageDamaged;
                                        }

                                        if (result != MassStorageQuality.Ok)
                                        {
                                            readResult = result;
                                        }

                                        break;
                                    }
                            }
                        }

                        return readResult;
                    }
                }
            }
            catch (DeviceClientException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter3.ParseSingleConfigRecordDataFile Exception. File: " + stream.Name);
                throw new DeviceClientException(DeviceAccessCodes.MassStorageDamaged, DeviceAccessCatgories.MassStorage, ex.Message);
            }
        }

        /// <summary>
        ///  Recorder data from the timed record file which contains only one configuration.
        /// </summary>
        /// <param name="filePath">
        ///     The timed record file to read.
        /// </param>
        /// <returns>
        ///     True if there are more than one configuration in file.
        /// </returns>
        private bool ExistsMoreConfigurations(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(filePath);
            }

            FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            using (EndianBinaryReader br = new EndianBinaryReader(EndianBitConverter.Little, fileStream, Encoding.Default))
            {
                long startPosition = br.BaseStream.Position;

                try
                {
                    bool goToNextConfigStart = this.GoToNextConfigStart(br, false); // goto first cfg block
                    if (!goToNextConfigStart)
                    {
                        return false;
                    }

                    return this.GoToNextConfigStart(br, true); // goto second cfg block
                }
                finally
                {
                    br.BaseStream.Position = startPosition;
                }
            }
        }

        private List<long> FindAllConfigurations(EndianBinaryReader br)
        {
            List<long> idPositions = new List<long>();

            {
                long beginPos = br.BaseStream.Position;
                try
                {
                    while (br.BaseStream.Position < br.BaseStream.Length - 3)
                    {
                        if (br.ReadByte() == ConfigToken)
                        {
                            // check the length bytes
                            var posTokenIdEnd = br.BaseStream.Position; // remember position to go back after checksum check
                            if (br.BaseStream.Position >= 3)
                            {
                                long cfgPos = br.BaseStream.Position - 3;
                                br.BaseStream.Position = cfgPos; // next time it runs from first length field
                                ushort len1 = br.ReadUInt16();
                                if (br.BaseStream.Position + len1 < br.BaseStream.Length - 3)
                                {
                                    br.BaseStream.Position += len1 - 1;
                                    byte chkChar = br.ReadByte();
                                    ushort len2 = br.ReadUInt16();
                                    if (chkChar == ConfigToken && len1 == len2)
                                    {
                                        // check for duplicates
                                        if (idPositions.Exists(p => p == cfgPos))
                                        {
                                            continue;
                                        }

                                        idPositions.Add(cfgPos);
                                        continue;
                                    }
                                }

                                br.BaseStream.Position = posTokenIdEnd; // does not seem to be a valid header (continue reading from here)
                            }
                        }
                    }
                }
                finally
                {
                    br.BaseStream.Position = beginPos;
                }
            }

            return idPositions;
        }

        /// <summary>
        /// The go to next config start.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <param name="leaveFirst">
        /// The leave first.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool GoToNextConfigStart(EndianBinaryReader br, bool leaveFirst)
        {
            bool firstFound = true;
            while (br.BaseStream.Position < br.BaseStream.Length - 3)
            {
                if (br.ReadByte() == ConfigToken)
                {
                    // check the length bytes
                    long tokenIdEnd = br.BaseStream.Position; // remember position to go back after checksum check
                    if (br.BaseStream.Position >= 3)
                    {
                        long cfgPos = br.BaseStream.Position - 3;
                        br.BaseStream.Position = cfgPos;
                        ushort len1 = br.ReadUInt16();
                        if (br.BaseStream.Position + len1 < br.BaseStream.Length - 3)
                        {
                            br.BaseStream.Position += len1 - 1;
                            byte chkChar = br.ReadByte();
                            ushort len2 = br.ReadUInt16();
                            if (chkChar == ConfigToken && len1 == len2)
                            {
                                if (leaveFirst)
                                {
                                    if (firstFound)
                                    {
                                        firstFound = false;
                                        continue;
                                    }
                                }

                                // recover position
                                br.BaseStream.Position = cfgPos;

                                // test checksum
                                try
                                {
                                    if (this.IsConfigurationChecksumValid(br, cfgPos))
                                    {
                                        return true;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        br.BaseStream.Position = tokenIdEnd; // does not seem to be a valid header (continue reading from here)
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The can continue reading.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <param name="dataBlockEntry">
        /// The data block entry.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/> true if reading should be continued.
        /// </returns>
        private bool CanContinueReading(EndianBinaryReader br, long dataBlockEntry)
        {
            // try reading the current record header
            if (this.TryParseDamagedDataBlock(br, dataBlockEntry) == MassStorageQuality.Ok)
            {
                Logger.Info("Can read damaged data block. No data are lost!");
                return true;
            }

            if (br.BaseStream.Length < dataBlockEntry + 3)
            {
                return false;
            }

            // go to next data block
            br.BaseStream.Position = dataBlockEntry + 3;
            if (!this.GoToNextDataBlock(br))
            {
                Logger.Error("Can't continue reading the file: " + ((FileStream)br.BaseStream).Name
                    + " because there is an invalid data block. DB entry: " + dataBlockEntry);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The get file number from configuration.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <returns>
        /// The <see cref="uint"/> file number.
        /// </returns>
        private uint GetFileNumberFromConfiguration(EndianBinaryReader br)
        {
            uint fileNumber = 0;

            {
                br.Seek(0, SeekOrigin.Begin);

                if (br.BaseStream.Length > 11 /* (1) LenByte (1) ConfigToken (4)*/)
                {
                    ushort length = br.ReadUInt16();

                    long position = br.BaseStream.Position;
                    if (br.BaseStream.Position + length + 2 <= br.BaseStream.Length)
                    {
                        br.BaseStream.Position += length - 3;
                        long posData = br.BaseStream.Position;
                        ushort bcc = br.ReadUInt16();

                        // skip length bytes
                        br.BaseStream.Position = position;
                        if (this.IsCheckSumDataPositionValid(position, posData) && this.IsCheckSumValid(br, position, posData, bcc))
                        {
                            br.Seek(11, SeekOrigin.Begin);
                            fileNumber = br.ReadUInt32();
                        }
                    }
                }
            }

            return fileNumber;
        }

        /// <summary>
        /// The is check sum data position valid.
        /// </summary>
        /// <param name="startPos">
        /// The start pos.
        /// </param>
        /// <param name="stopPos">
        /// The stop pos.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool IsCheckSumDataPositionValid(long startPos, long stopPos)
        {
            return stopPos >= startPos && startPos >= 0 && stopPos >= 0 && (stopPos - startPos) <= Int32.MaxValue;
        }

        /// <summary>
        /// The go to next data block.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool GoToNextDataBlock(EndianBinaryReader br)
        {
            while (br.BaseStream.Position < br.BaseStream.Length - 18)
            {
                var cc = br.ReadByte();
                var posEndDataControlChar = br.BaseStream.Position; // remember position to go back after reading lines
                if (this.IsValidDataControlCByte(cc))
                {
                    if (br.BaseStream.Position >= 3)
                    {
                        br.BaseStream.Position -= 3;
                        ushort len1 = br.ReadUInt16();
                        if (br.BaseStream.Position + len1 + 2 <= br.BaseStream.Length)
                        {
                            br.BaseStream.Position += len1 - 1;
                            byte chkChar = br.ReadByte();
                            ushort len2 = br.ReadUInt16();
                            if (chkChar == cc && len1 == len2)
                            {
                                br.BaseStream.Position -= len1 + 4; // go back to the length field
                                return true;
                            }
                        }

                        br.BaseStream.Position = posEndDataControlChar; // recover position
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The go to last data block.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool GoToLastDataBlock(EndianBinaryReader br)
        {
            br.Seek(-3, SeekOrigin.End); /*from current position (1 byte), bcc (2 bytes)*/

            var cc = br.ReadByte();

            var blockLen = br.ReadUInt16();
            switch (cc)
            {
                case ConfigToken:

                    // probably a config block, go to next data block
                    while (cc == ConfigToken)
                    {
                        // Data block begins with 3 byte (cc (1) + len (2))
                        if (br.BaseStream.Position - (blockLen + 7) < 0)
                        {
                            return false;
                        }

                        // 7 = rest of config header after len field
                        br.Seek(-(blockLen + 7), SeekOrigin.Current); /*Pos to ControlChar*/

                        cc = br.ReadByte();
                        blockLen = br.ReadUInt16();
                    }

                    // next block is not config, correct position back
                    // 4 = next block, len 1 + bcc
                    br.Seek(-(blockLen + 4), SeekOrigin.Current);
                    break;
                default:

                    // probably a data block, go to begin of the datablock
                    // Data block begins with 3 byte (cc (1) + len (2))
                    // 4 = last blk, len 1 + bcc
                    br.Seek(-(blockLen + 4), SeekOrigin.End);
                    break;
            }

            return true;
        }

        /// <summary>
        /// The is valid data control c byte.
        /// </summary>
        /// <param name="cc">
        /// The cc.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool IsValidDataControlCByte(byte cc)
        {
            return cc == 0x09
                   || cc == 0x10
                   || cc == 0x11
                   || cc == 0x12
                   || cc == 0x13
                   || cc == 0x40
                   || cc == 0x60
                   || cc == 0x41
                   || cc == 0x42
                   || cc == 0x43
                   || cc == 0x44
                   || cc == 0x45
                   || cc == 0x46
                   || cc == 0x47
                   || cc == 0x48
                   || cc == 0x49;
        }

        /// <summary>
        /// The read end time.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <param name="startTime">
        /// The start time.
        /// </param>
        /// <returns>
        /// The <see cref="Nullable"/> date time.
        /// </returns>
        private DateTime? ReadEndTime(EndianBinaryReader br, DateTime startTime)
        {
            try
            {
                if (br == null)
                {
                    return null;
                }

                if (!this.GoToLastDataBlock(br))
                {
                    return null;
                }

                // ----- data block -----
                // len (2) + cc (1) + configuration id (4) + block time span (4) + min timespan (4)
                br.Seek((2 + 1) + 4 + 4 + 4, SeekOrigin.Current);
                StDateTimeUtc dateTime = br.ReadStDateTimeUtc();

                return this.GetRecordTime(dateTime);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter3.ReadEndTime Can't Return The EndTime..");
                return null;

            }
        }

        /// <summary>
        /// The read begin time.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <param name="basicSettings">
        /// The basic settings.
        /// </param>
        /// <param name="configurationId">
        /// The configuration id.
        /// </param>
        /// <returns>
        /// The <see cref="Nullable"/> date time.
        /// </returns>
        private DateTime? ReadBeginTime(EndianBinaryReader br, RecorderBasicConfiguration basicSettings, uint configurationId)
        {
            if (br == null || basicSettings == null)
            {
                return null;
            }

            long beginPos = br.BaseStream.Position;
            try
            {
                br.Seek(0, SeekOrigin.Begin);

                // goto data block
                if (!this.GoToNextDataBlock(br))
                {
                    Logger.Error("RecorderStorageInterprter3.ReadBeginTime Can't Find First DataBlock.");
                    return null;
                }

                br.ReadUInt16(); // block length
                br.ReadByte(); // control char

                br.ReadUInt32(); // configuration id
                br.ReadUInt32(); // block time span


                // min timespan
                br.ReadUInt32();

                // timestamp utc
                StDateTimeUtc dateTime = br.ReadStDateTimeUtc();

                return this.GetRecordTime(dateTime);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterprter3.ReadBeginTime Can't Return The EndTime..");
                return null;

            }
            finally
            {
                br.BaseStream.Position = beginPos;
            }
        }

        #region Methods

        /// <summary>
        /// Check if the record time is in valid range.
        /// </summary>
        /// <param name="dt">
        /// The time stamp that need to check.
        /// </param>
        /// <returns>
        /// Returns true if valid otherwise false
        /// </returns>
        protected bool IsValidDateTime(DateTime dt)
        {
            return dt.CompareTo(this.MinDateTime) >= 0 && dt.CompareTo(DateTime.MaxValue) < 0;
        }

        /// <summary>
        /// Check if the report has valid time range.
        /// </summary>
        /// <param name="report">
        /// The report value.
        /// </param>
        /// <returns>
        /// Returns true if report has valid DateTime otherwise false
        /// </returns>
        protected bool IsValidDateTime(IDeviceReport report)
        {
            if (report != null)
            {
                return report.Begin.CompareTo(this.MinDateTime) >= 0
                    && report.Begin.CompareTo(DateTime.MaxValue) < 0
                    && report.End.CompareTo(this.MinDateTime) >= 0
                    && report.End.CompareTo(DateTime.MaxValue) < 0;
            }

            return false;
        }

        /// <summary>
        /// Check if the report value in valed date time region.
        /// </summary>
        /// <param name="message">
        ///Device message.
        /// </param>
        /// <returns>
        /// Returns true if report has valid DateTime otherwise false
        /// </returns>
        protected  bool IsValidDateTime(IDeviceMessage message)
        {
            if (message != null)
            {
                return  message.TimeStamp.CompareTo(this.MinDateTime) >= 0
                    && message.TimeStamp.CompareTo(DateTime.MaxValue) < 0;
            }

            return false;
        }

        /// <summary>
        /// Check if the report has valid time range.
        /// </summary>
        /// <param name="value">
        /// All kind of value type.
        /// </param>
        /// <returns>
        /// Returns true if report has valid DateTime otherwise false
        /// </returns>
        protected bool IsValidDateTime(IDeviceValue value)
        {
            if (value != null)
            {
                return  value.TimeStamp.CompareTo(this.MinDateTime) >= 0
                    && value.TimeStamp.CompareTo(DateTime.MaxValue) < 0;
            }

            return false;
        }

        /// <summary>
        /// Gets the recorder digital value state key by flag.
        /// </summary>
        /// <param name="flag">
        /// 16 bit unsigned integer flag.
        /// FlagField = BB MM CCCC
        /// B=SpenInactiv
        /// M=MemoryMode
        /// C = States
        /// </param>
        /// <returns>
        /// Returns <c>RecorderDataBlockBase.ValueStateKeys</c> value.
        /// </returns>
        protected RecorderDataBlockBase.ValueStateKeys GetStateKeyByFlag(ushort flag)
        {
            var hard = flag & 0xF;  // '0000 1111 State Bits'

            switch (hard)
            {
                case 1:
                    return RecorderDataBlockBase.ValueStateKeys.BrokenWire;

                case 2:
                    return RecorderDataBlockBase.ValueStateKeys.UpperRange;

                case 3:
                    return RecorderDataBlockBase.ValueStateKeys.LowerRange;

                case 4: // is invalid to int64 bug for recorders without DAU firmware V2.02
                    return RecorderDataBlockBase.ValueStateKeys.InvalidValue;

                case 6:
                    return RecorderDataBlockBase.ValueStateKeys.FailureValue;

                case 7:
                    return RecorderDataBlockBase.ValueStateKeys.SensorError;

                case 8:
                    return RecorderDataBlockBase.ValueStateKeys.NoData;

                case 9:
                    return RecorderDataBlockBase.ValueStateKeys.Uncertain;

                case 0xe:
                    return RecorderDataBlockBase.ValueStateKeys.NoData;

                case 0xF:
                    return RecorderDataBlockBase.ValueStateKeys.MaskValid;

                default:
                    {
                        return RecorderDataBlockBase.ValueStateKeys.Ok;
                    }
            }
        }

        /// <summary>
        /// The get limit key by flag.
        /// </summary>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <returns>
        /// The <see cref="RecorderDataBlockBase.ValueLimitKeys"/>.
        /// </returns>
        protected RecorderDataBlockBase.ValueLimitKeys GetLimitKeyByFlag(int flag)
        {
            RecorderDataBlockBase.ValueLimitKeys limit = RecorderDataBlockBase.ValueLimitKeys.Ok;
            if ((flag & 0x10 /* LoLi */) == 0x10)
            {
                limit |= RecorderDataBlockBase.ValueLimitKeys.LowerLimit;
            }

            if ((flag & 0x20 /* HiLi */) == 0x20)
            {
                limit |= RecorderDataBlockBase.ValueLimitKeys.UpperLimit;
            }

            if ((flag & 0x40 /* Gradienttyp */) == 0x40)
            {
                limit |= RecorderDataBlockBase.ValueLimitKeys.GradientLimitAsc;
            }

            if ((flag & 0x80 /* GrenzeFr */) == 0x80)
            {
                limit |= RecorderDataBlockBase.ValueLimitKeys.GradientLimitDes;
            }

            if ((flag & (0x10 /* LoLi */ | 0x20 /* HiLi */ | 0x40 /* Gradienttyp */ | 0x80 /* GrenzeFr */)) == 240) // 'limit bits'
            {
                limit |= RecorderDataBlockBase.ValueLimitKeys.MaskLimit;
            }

            return limit;
        }

        /// <summary>
        /// The get memory mode key.
        /// </summary>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <returns>
        /// The <see cref="RecorderDataBlockBase.ValueMemoryModeKeys"/>.
        /// </returns>
        protected RecorderDataBlockBase.ValueMemoryModeKeys GetMemModeKey(ushort flag)
        {
            if ((flag & 0x100 /* Boost/AC */) != 0x100)
            {
                return RecorderDataBlockBase.ValueMemoryModeKeys.Standard;
            }

            return RecorderDataBlockBase.ValueMemoryModeKeys.AlarmCycle;
        }

        /// <summary>
        /// The get value mode key.
        /// </summary>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <returns>
        /// The <see cref="RecorderDataBlockBase.ValueModeKeys"/>.
        /// </returns>
        protected RecorderDataBlockBase.ValueModeKeys GetValueModeByFlag(ushort flag)
        {
            if ((flag & 0x1) != 0x1) // '0000 0001 Dig. Mode'
            {
                return RecorderDataBlockBase.ValueModeKeys.Integration;
            }

            return RecorderDataBlockBase.ValueModeKeys.OperationTime;
        }

        /// <summary>
        /// The get digital report mode.
        /// </summary>
        /// <param name="channel">
        /// The channel.
        /// </param>
        /// <returns>
        /// The <see cref="RecorderDataBlockBase.ValueModeKeys"/>.
        /// </returns>
        protected RecorderDataBlockBase.ValueModeKeys GetDigitalReportMode(IDeviceChannel channel)
        {
            var digiChannel = channel as RecorderDigitalChannel;
            if (digiChannel != null)
            {
                return this.GetDigitalReportMode(digiChannel);
            }

            var mathChannel = channel as RecorderMathChannel;
            if (mathChannel != null)
            {
                return this.GetDigitalReportMode(mathChannel);
            }

            return RecorderDataBlockBase.ValueModeKeys.None;
        }

        /// <summary>
        /// The get digital report mode.
        /// </summary>
        /// <param name="channel">
        /// The channel.
        /// </param>
        /// <returns>
        /// The <see cref="RecorderDataBlockBase.ValueModeKeys"/>.
        /// </returns>
        protected RecorderDataBlockBase.ValueModeKeys GetDigitalReportMode(RecorderDigitalChannel channel)
        {
            if (channel == null)
            {
                return RecorderDataBlockBase.ValueModeKeys.None;
            }

            switch (channel.Mode)
            {
                case RecorderDigitalChannel.DigitalInputTypes.PulseCounter:
                case RecorderDigitalChannel.DigitalInputTypes.QuantityFromTime:
                    return RecorderDataBlockBase.ValueModeKeys.Integration;

                case RecorderDigitalChannel.DigitalInputTypes.OperationalTime:
                case RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime:
                    return RecorderDataBlockBase.ValueModeKeys.OperationTime;

                case RecorderDigitalChannel.DigitalInputTypes.ControlInput:
                case RecorderDigitalChannel.DigitalInputTypes.OnOffEvent:
                case RecorderDigitalChannel.DigitalInputTypes.ProfibusDB:
                    return RecorderDataBlockBase.ValueModeKeys.None;

                default:
                    return RecorderDataBlockBase.ValueModeKeys.None;
            }
        }

        /// <summary>
        /// The get digital report mode.
        /// </summary>
        /// <param name="channel">
        /// The channel.
        /// </param>
        /// <returns>
        /// The <see cref="RecorderDataBlockBase.ValueModeKeys"/>.
        /// </returns>
        protected RecorderDataBlockBase.ValueModeKeys GetDigitalReportMode(RecorderMathChannel channel)
        {
            if (channel == null)
            {
                return RecorderDataBlockBase.ValueModeKeys.None;
            }

            switch (channel.Mode)
            {
                case RecorderMathChannel.MathChannelMode.DigitalCounter:
                    return RecorderDataBlockBase.ValueModeKeys.Integration;

                case RecorderMathChannel.MathChannelMode.DigitalOperationTime:
                    return RecorderDataBlockBase.ValueModeKeys.OperationTime;

                default:
                    return RecorderDataBlockBase.ValueModeKeys.None;
            }
        }

        /// <summary>
        /// Check if the datablock is in defined record search time range.
        /// </summary>
        /// <param name="recordBegin">
        /// Record start time.
        /// </param>
        /// <param name="recordEnd">
        /// Record end time.
        /// </param>
        /// <param name="searchBegin">
        /// Search start time.
        /// </param>
        /// <param name="searchEnd">
        /// Search end time.
        /// </param>
        /// <returns>
        /// Returns true if exists otherwise false.
        /// </returns>
        protected bool ExitsRecordData(DateTime recordBegin, DateTime recordEnd, DateTime searchBegin, DateTime searchEnd)
        {
            // time is all
            if (searchBegin.Equals(DateTime.MinValue))
            {
                return true;
            }

            // search range is valid
            if (searchBegin.CompareTo(searchEnd) <= 0)
            {
                // record range is valid
                if (recordEnd.CompareTo(recordBegin) >= 0)
                {
                    // end is belong to range
                    if (searchEnd.CompareTo(recordEnd) <= 0
                        || searchBegin.CompareTo(recordEnd) <= 0)
                    {
                        if (searchBegin.CompareTo(recordBegin) >= 0
                            || searchEnd.CompareTo(recordBegin) >= 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The is record time valid.
        /// </summary>
        /// <param name="time">
        /// The time.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected bool IsRecordTimeValid(IComparable<DateTime> time)
        {
            // min: 01.01.1984 00:00
            // min overflow: 30.12.1899 00:00
            // min: 01.01.0001
            return time.CompareTo(new DateTime(1984, 1, 1)) > 0
                   && time.CompareTo(new DateTime(1899, 12, 30)) > 0
                   && time.CompareTo(DateTime.MinValue) != 0
                   && time.CompareTo(DateTime.MaxValue) != 0;
        }

        /// <summary>
        /// The get recorder record time.
        /// </summary>
        /// <param name="dateTime">
        /// The date time.
        /// </param>
        /// <returns>
        /// The <see cref="DateTime"/>.
        /// </returns>
        protected DateTime GetRecordTime(StDateTimeUtc dateTime)
        {
            DateTime result = new DateTime(1984, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);

            result = result.Add(new TimeSpan(TimeSpan.TicksPerDay * dateTime.Days));
            result = result.Add(new TimeSpan(TimeSpan.TicksPerMillisecond * dateTime.Milliseconds));

            return result.Add(this.GetUTCOffset(dateTime));
        }

        /// <summary>
        /// The get utc offset.
        /// </summary>
        /// <param name="dateTime">
        /// The date time.
        /// </param>
        /// <returns>
        /// The <see cref="TimeSpan"/>.
        /// </returns>
        protected TimeSpan GetUTCOffset(StDateTimeUtc dateTime)
        {
            if (dateTime == null)
            {
                return new TimeSpan(0, 0, 0);
            }

            return new TimeSpan(TimeSpan.TicksPerMinute * dateTime.Offset * 15);
        }

        /// <summary>
        /// Reads a datetime from current file stream cursor.
        /// </summary>
        /// <param name="br">
        /// The file stream to read from.
        /// </param>
        /// <param name="timeLen">
        /// Defines the time length mode: 0 = 4 byte time length (unsigned integer time stamp)
        /// 1 = 8 byte time length (decimal (double) time stamp)
        /// </param>
        /// <returns>
        /// Returns the read datetime from the current file stream cursor.
        /// </returns>
        protected DateTime GetRecordTime(EndianBinaryReader br, byte timeLen)
        {
            try
            {
                int dateTimeLength = timeLen == 0x00 ? 4 : 8;
                DateTime dtBegin = timeLen == 0 ? new DateTime(1984, 1, 1) : new DateTime(1899, 12, 30);
                return dateTimeLength == 4 ? dtBegin.AddSeconds(br.ReadUInt32()) : dtBegin.AddDays(br.ReadDouble());
            }
            catch (Exception ex)
            {
                throw new DeviceClientException(DeviceAccessCodes.MassStorageDamaged, DeviceAccessCatgories.MassStorage, ex.Message);
            }
        }

        /// <summary>
        /// The get recorder record time.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <param name="config">
        /// The config.
        /// </param>
        /// <returns>
        /// The <see cref="DateTime"/>.
        /// </returns>
        protected DateTime GetRecordTime(EndianBinaryReader br, IDeviceConfiguration config)
        {
            if (!(config is RecorderBasicConfiguration))
            {
                throw Logger.Fatal(new ArgumentException("GetRecordTime config is not from type RecorderBasicConfiguration"));
            }

            return this.GetRecordTime(br, ((RecorderBasicConfiguration)config).TimeLength);
        }

        /// <summary>
        /// The get record time span.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <param name="byteCount">
        /// The byte count.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        protected long GetRecordTimeSpan(EndianBinaryReader br, ref byte byteCount)
        {
            byte firstByte = br.ReadByte();
            byteCount++;

            // (1.1) unsigned integer format
            if (firstByte < 0x80)
            {
                return (long)(firstByte & 0x7F);
            }

            // (1.2) unsigned integer format
            if (firstByte < 0xC0)
            {
                byteCount++;
                byte highByte = (byte)(firstByte & 0x3F);
                return (long)(256 * highByte + br.ReadByte());
            }

            // (1.3) signed integer format
            byteCount += 4;
            byte[] bytes = br.ReadBytes(4);
            return 16777216 * bytes[0] + 65536 * bytes[1] + 256 * bytes[2] + bytes[3];
        }

        /// <summary>
        /// Check if the bytes in front of us signal the end of a configuration.
        /// Could be: - The beginning of the next configuration block.
        /// - The end of the current timed record file this configuration might appear at.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/> true if the current configuration ends here.
        /// </returns>
        protected bool IsConfigurationEndPosition(EndianBinaryReader br)
        {
            if (br.BaseStream.Position > br.BaseStream.Length - 5)
            {
                return false;
            }

            {
                br.ReadUInt16(); // Datablock length
                byte nextCc = br.ReadByte();
                br.ReadUInt16(); // Checksum

                switch (nextCc)
                {
                    // 32
                    case ConfigToken:
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// GetRecordDataLength.
        /// </summary>
        /// <param name="br">
        /// The brb.
        /// </param>
        /// <param name="byteSize">
        /// The byte size.
        /// </param>
        /// <returns>
        /// The <see cref="ushort"/>.
        /// </returns>
        protected ushort GetRecordDataLength(EndianBinaryReader br, ref byte byteSize)
        {
            {
                if (byteSize <= 1)
                {
                    byteSize = 1;

                    // 1 byte: unsigned integer length, 0x1 - 0xFE = 1 - 254 byte
                    byte length = br.ReadByte();
                    if (length > 0)
                    {
                        return length;
                    }

                    // 3 byte: signed integer length, 0xFEFF - 0x80FF
                    byteSize += 2;
                    return (ushort)((br.ReadByte() & 0xFF) * 256 + br.ReadByte());
                }

                // 3 byte: signed integer length, 0xFEFF, 0x80FF (NEVER 0xFFFX! 0xFFFF is error)
                int i = ((br.ReadByte() & 0xFF) * 256) + br.ReadByte();
                byte bChecksum = br.ReadByte();
                return (ushort)i;
            }
        }

        /// <summary>
        /// The get basic configuration.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <param name="configId">
        /// The config id.
        /// </param>
        /// <returns>
        /// The <see cref="RecorderBasicConfiguration"/>.
        /// </returns>
        /// <exception cref="NotImplementedException">
        /// Throws not implement exception if the given method is not implemented in derived class.
        /// </exception>
        protected virtual RecorderBasicConfiguration GetBasicConfiguration(EndianBinaryReader br, uint configId)
        {
            throw new NotImplementedException("RecorderStorageInterpreter3.GetBasicConfiguration not implemented!");
        }

        /// <summary>
        /// Read the a data block.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <param name="startTime">
        /// The start time.
        /// </param>
        /// <param name="stopTime">
        /// The stop time.
        /// </param>
        /// <param name="recordData">
        /// The record data.
        /// </param>
        /// <param name="deviceConfig">
        /// The device config.
        /// </param>
        /// <returns>
        /// The <see cref="MassStorageQuality"/>.
        /// </returns>
        /// <exception cref="NotImplementedException">
        /// Throws not implement exception if the given method is not implemented in derived class.
        /// </exception>
        protected virtual MassStorageQuality ParseRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
        {
            throw new NotImplementedException("RecorderStorageInterpreter3.ParseRecordDataBlock not implemented!");
        }

        /// <summary>
        /// The try parse damaged data block.
        /// </summary>
        /// <param name="br">
        /// The br.
        /// </param>
        /// <param name="start">
        /// The start.
        /// </param>
        /// <returns>
        /// The <see cref="MassStorageQuality"/>.
        /// </returns>
        protected virtual MassStorageQuality TryParseDamagedDataBlock(EndianBinaryReader br, long start)
        {
            return MassStorageQuality.MassStorageDamaged;
        }

        /// <summary>
        /// Retrieves the configuration from a specific position in the stream.
        /// </summary>
        /// <param name="br">The File Stream containing the configuration data at position 0.</param>
        /// <param name="config">
        /// The IDeviceConfiguration holding the configuration retrieved.
        /// Is only filled if the return value is QuieryResult.AccessDenied.
        /// </param>
        /// <returns>
        /// MassStorageErrors.NoError if the configuration was correctly retrieved or
        /// QuieryResult.AccessDenied if the configuration cannot be retrieved.
        /// </returns>
        /// <exception cref="NotImplementedException">
        /// Throws not implement exception if the given method is not implemented in derived class.
        /// </exception>
        protected virtual MassStorageQuality ParseConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
        {
            throw new NotImplementedException("RecorderStorageInterpreter3.ParseConfiguration not implemented!");
        }

        /// <summary>
        /// Retrieves the program info out of the Configuration Block at a specific position.
        /// Normally returns the FFP Name.
        /// </summary>
        /// <returns>The program name.</returns>
        protected virtual string GetProgramName()
        {
            throw new NotImplementedException("RecorderStorageInterpreter3.GetProgramName not implemented!");
        }

        /// <summary>
        /// Checks if the configuration retrieved is an exactly known (no translation necessary)
        /// recorder configuration.
        /// The function should check the program and software version of the configuration retrieved against
        /// e.g. an internal list of known versions.
        /// Example for returning once no translation is necessary: (configChecksum == 1 || configChecksum == 2)
        /// Example for returning once translation is necessary is: (configChecksum > 2)
        /// </summary>
        /// <param name="br">Reader to the data stream returned by FileStream.Read containing the configuration</param>
        /// <returns>True if the configuration is network and system interpretable, otherwise false.</returns>
        protected virtual bool IsConfigurationKnown(EndianBinaryReader br)
        {
            return false;
        }

        /// <summary>
        /// Performs a check sum computation starting by position 0 and ending one byte
        /// before the checksum bytes start (Datablock length - 3 as last position read).
        /// Returns true if the checksums are equal, otherwise false (which signals probably in most cases
        /// damaged reading because of wrong calculated datablock length).
        /// This method sets the reading position of the underlying stream to position 0.
        /// </summary>
        /// <param name="br">Reader to the data stream returned by FileStream.Read containing the data after the length field.</param>
        /// <param name="dataBlockStartPos">
        /// The data block Start Pos.
        /// </param>
        /// <returns>True if the datablock checksum can be verified, otherwise false.</returns>
        protected bool IsDataBlockChecksumValid(EndianBinaryReader br, long dataBlockStartPos)
        {
            // move to position 0
            long backupCurrentPosition = br.BaseStream.Position;

            try
            {
                {
                    br.BaseStream.Seek(dataBlockStartPos, SeekOrigin.Begin);
                    var length = br.ReadUInt16();
                    long posCheckSumDataBegin = br.BaseStream.Position;
                    br.BaseStream.Seek(length - 3, SeekOrigin.Current);
                    long posCheckSumDataEnd = br.BaseStream.Position;
                    ushort bcc = br.ReadUInt16();

                    // move to position 0
                    br.BaseStream.Seek(dataBlockStartPos + 2, SeekOrigin.Begin);
                    return this.IsCheckSumValid(br, posCheckSumDataBegin, posCheckSumDataEnd, bcc);
                }
            }
            finally
            {
                {
                    br.BaseStream.Seek(backupCurrentPosition, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// Performs a check sum computation starting by position 0 and ending one byte
        /// before the checksum bytes start (Datablock length - 3).
        /// Returns true if the checksums are equal, otherwise false (which signals probably in most cases
        /// damaged reading because of wrong calculated datablock length).
        /// This method sets the reading position of the underlying stream to position 0.
        /// </summary>
        /// <param name="br">Reader to the data stream returned by FileStream.Read containing the data after the length field.</param>
        /// <returns>True if the datablock checksum can be verified, otherwise false.</returns>
        protected bool IsConfigurationChecksumValid(EndianBinaryReader br)
        {
            return IsConfigurationChecksumValid(br, -1);
        }

        /// <summary>
        /// Performs a check sum computation starting by position 0 and ending one byte
        /// before the checksum bytes start (Datablock length - 3).
        /// Returns true if the checksums are equal, otherwise false (which signals probably in most cases
        /// damaged reading because of wrong calculated datablock length).
        /// This method sets the reading position of the underlying stream to position 0.
        /// </summary>
        /// <param name="br">Reader to the data stream returned by FileStream.Read containing the data after the length field.</param>
        /// <param name="position">The given position where to start reading.</param>
        /// <returns>True if the datablock checksum can be verified, otherwise false.</returns>
        protected bool IsConfigurationChecksumValid(EndianBinaryReader br, long position)
        {
            // move to position 0
            long backupCurrentPosition = br.BaseStream.Position;

            try
            {
                {
                    if (position < 0)
                    {
                        br.BaseStream.Seek(0, SeekOrigin.Begin);
                    }
                    else
                    {
                        br.BaseStream.Position = position;
                    }

                    var length = br.ReadUInt16();
                    br.BaseStream.Seek(length - 3, SeekOrigin.Current);
                    ushort bcc = br.ReadUInt16();

                    // move to position 0
                    // compute data length (data length field not included)
                    if (position < 0)
                    {
                        br.BaseStream.Seek(2, SeekOrigin.Begin);
                    }
                    else
                    {
                        br.BaseStream.Position = position + 2;
                    }

                    return this.IsCheckSumValid(br, 0, length - 3, bcc);
                }
            }
            finally
            {
                {
                    br.BaseStream.Seek(backupCurrentPosition, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// Checks if the given check sum is valid for the data stored starting at startPos and stopping before stopPos.
        /// </summary>
        /// <param name="br">
        /// The reader.
        /// </param>
        /// <param name="startPos">The start position the ckecksum computation starts at (including).</param>
        /// <param name="stopPos">The position the ckecksum computation stops at (excluding!).</param>
        /// <param name="bcc">The expected checksum to check.</param>
        /// <returns>True if the check sums are equal, otherwise false.</returns>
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

            long backupCurrentPosition = br.BaseStream.Position;

            try
            {
                {
                    byte[] data = br.ReadBytes((int)(stopPos - startPos));
                    return this.crc16Helper.ComputeChecksum(data) == bcc;
                }
            }
            finally
            {
                {
                    br.BaseStream.Seek(backupCurrentPosition, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// Reads a string containing wide characters of a given length.
        /// </summary>
        /// <param name="br">The file stream to read from.</param>
        /// <param name="length">The number of wide characters to read (normally length / 2).</param>
        /// <returns>The string read from the stream.</returns>
        protected string ReadWideString(EndianBinaryReader br, int length)
        {
            byte[] val;

            {
                val = br.ReadBytes(length);
            }

            return Encoding.Unicode.GetString(val).Trim('\0');
        }

        /// <summary>
        /// Reads a single byte coded string of a given length.
        /// </summary>
        /// <param name="br">The file stream to read from.</param>
        /// <param name="length">The length of the string to read (number of characters).</param>
        /// <returns>The read string.</returns>
        protected string ReadString(EndianBinaryReader br, int length)
        {
            var val = new string(br.ReadChars(length));

            if (val.StartsWith("\0", StringComparison.Ordinal) == true)
            {
                return string.Empty;
            }

            if (val.IndexOf("\0", StringComparison.Ordinal) < 0)
            {
                return val;
            }

            return val.Substring(0, val.IndexOf("\0", StringComparison.Ordinal));
        }

        /// <summary>
        /// The reset invalid digit report values.
        /// </summary>
        /// <param name="report">
        /// The report.
        /// </param>
        /// <param name="br">
        /// The BR.
        /// </param>
        protected void ResetInvalidDigitalReportValues(RecorderDigitalReport report, EndianBinaryReader br)
        {
            if (report == null)
            {
                return;
            }

            if (double.IsInfinity(report.Counter) || double.IsNaN(report.Counter))
            {
                report.Counter = 0;
                Logger.Error("Recorder3 digital report value invalid. TotalCounter. " + this.GetFileNameAndLineNumber(br));
            }

            if (double.IsInfinity(report.TotalCounter) || double.IsNaN(report.TotalCounter))
            {
                report.TotalCounter = 0;
                Logger.Error("Recorder3 digital report value invalid. TotalCounter. " + this.GetFileNameAndLineNumber(br));
            }
        }

        /// <summary>
        /// The get file name and line number.
        /// </summary>
        /// <param name="br">
        /// The BR.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string GetFileNameAndLineNumber(EndianBinaryReader br)
        {
            if (br == null)
            {
                return string.Empty;
            }

            return string.Format("File Name: {0}, Position: {1}", ((FileStream)br.BaseStream).Name, br.BaseStream.Position);
        }

        /// <summary>
        /// The reset invalid analog report values.
        /// </summary>
        /// <param name="report">
        /// The report.
        /// </param>
        /// <param name="br">
        /// The BR.
        /// </param>
        protected void ResetInvalidAnalogReportValues(RecorderAnalogReport report, EndianBinaryReader br)
        {
            if (report == null)
            {
                return;
            }

            if (float.IsInfinity(report.Average) || float.IsNaN(report.Average))
            {
                report.Average = 0;
                report.ValueState = RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                Logger.Error("Recorder3 analog report value invalid. Average. " + this.GetFileNameAndLineNumber(br));
            }

            if (float.IsInfinity(report.Min) || float.IsNaN(report.Min))
            {
                report.Min = 0;
                report.ValueState = RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                Logger.Error("Recorder3 analog report value invalid. Min. " + this.GetFileNameAndLineNumber(br));
            }

            if (float.IsInfinity(report.Max) || float.IsNaN(report.Max))
            {
                report.Max = 0;
                report.ValueState = RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                Logger.Error("Recorder3 analog report value invalid. Max. " + this.GetFileNameAndLineNumber(br));
            }

            if (double.IsInfinity(report.Counter) || double.IsNaN(report.Counter))
            {
                report.Counter = 0;
                Logger.Error("Recorder3 analog report value invalid. TotalCounter. " + this.GetFileNameAndLineNumber(br));
            }

            if (double.IsInfinity(report.TotalCounter) || double.IsNaN(report.TotalCounter))
            {
                report.TotalCounter = 0;
                Logger.Error("Recorder3 analog report value invalid. TotalCounter. " + this.GetFileNameAndLineNumber(br));
            }
        }

        /// <summary>
        /// The reset invalid analog values.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="br">
        /// The BR.
        /// </param>
        protected void ResetInvalidAnalogValues(RecorderAnalogValue value, EndianBinaryReader br)
        {
            if (value == null)
            {
                return;
            }

            if (float.IsInfinity(value.MinValue) || float.IsNaN(value.MinValue))
            {
                value.MinValue = 0;
                Logger.Error("Recorder3 analog channel value invalid. MinValue. " + this.GetFileNameAndLineNumber(br));
            }

            if (float.IsInfinity(value.MaxValue) || float.IsNaN(value.MaxValue))
            {
                value.MaxValue = 0;
                Logger.Error("Recorder3 analog channel value invalid. MaxValue. " + this.GetFileNameAndLineNumber(br));
            }

            if (float.IsInfinity(value.Value) || float.IsNaN(value.Value))
            {
                value.Value = 0;
                Logger.Error("Recorder3 analog channel value invalid. Value. " + this.GetFileNameAndLineNumber(br));
            }
        }

        public override string ToString()
        {
            return string.Format("Crc16Helper: {0}", this.crc16Helper);
        }
        #endregion
    }
}
